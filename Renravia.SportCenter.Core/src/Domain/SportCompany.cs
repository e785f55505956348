using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using SmartStore;
using SmartStore.Core;
using SmartStore.Core.Domain.Common;

namespace Renravia.SportCenter.Domain
{
    [DataContract]
    public class SportCompany : BaseEntity
    {
        [DataMember]
        public int CompanyId { get; set; } //corresponds to the Customer, Id against CustomerRoleId

        /// <summary>
        /// since no rebooking of cancelled schedules, the minimum number of transaction is also the maximum
        /// </summary>
        [DataMember]
        public int MinCourtTraxPerDay { get; set; } //guarantee by the company to provide advertising for us

        /// <summary>
        /// Nullable, unlike MinCourtTraxPerDay, so readers must handle a missing maximum.
        /// </summary>
        [DataMember]
        public int? MaxCourtTraxPerDay { get; set; }//if principal decides to change the service

        [DataMember]
        public int MaxEquipment { get; set; }//attach a service count down feature

        [DataMember]
        public int MaxMembers { get; set; }//attach a service count down feature

        [DataMember]
        public bool IsTest { get; set; }

        [DataMember]
        public DateTime? ContractStart { get; set; } //need to be cleansed from demo data

        [DataMember]
        public DateTime? ContractExpired { get; set; } //show red light after expired but do not prevent use

        [DataMember]
        public int ContractStatusId { get; set; }

        [DataMember]
        public DateTime? LastSendTraxInvoice { get; set; } //value is UTC

        /// <summary>
        /// Derived from ContractStatusId through Convert, which is the stored value; both are data
        /// members, so serialized output carries the status twice.
        /// </summary>
        [DataMember]
        public ContractStatusType ContractStatus
        {
            get
            {
                return ContractStatusId.Convert<ContractStatusType>();
            }
            set
            {
                ContractStatusId = value.Convert<int>();
            }
        }
    }
}
