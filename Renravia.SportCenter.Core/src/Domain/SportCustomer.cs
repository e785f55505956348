/*
 * SportCustomer pairs a customer id with an address entity, and both are serialized as data
 * members.
 */
using System.Runtime.Serialization;
using SmartStore.Core;
using SmartStore.Core.Domain.Common;

namespace Renravia.SportCenter.Domain
{
    //Company is a Customer
    [DataContract]
    public class SportCustomer : BaseEntity
    {
        [DataMember]
        public int CustomerId { get; set; }

        [DataMember]
        public Address Address { get; set; }
    }
}
