/*
 * Links a sport customer record to a customer through CustomerId.
 */
using System.Runtime.Serialization;

namespace Renravia.SportCenter.Domain
{
    [DataContract]
    public class SportCustomer : SmartStore.Core.BaseEntity
    {
        [DataMember]
        public int CustomerId { get; set; }
    }
}
