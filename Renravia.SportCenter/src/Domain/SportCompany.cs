/*
 * Holds the sport-center terms for one company: daily court transaction limits, equipment and
 * member caps, a test flag, the contract window and status, and when a transaction invoice was
 * last sent.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using SmartStore;
using SmartStore.Core;
using SmartStore.Utilities;
using SmartStore.Core.Domain.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace Renravia.SportCenter.Domain
{
    [DataContract]
    public class SportCompany : BaseEntity
    {
        [DataMember]
        // Maps to SmartStore.Core.Domain.Customers.Company
        public int CompanyId
        {
            get;
            set;
        }

        [DataMember]
        public int MinCourtTraxPerDay
        {
            set;
            get;
        }

        /// <summary>
        /// Unlike the minimum, the daily maximum is nullable, so it can be left unset while the
        /// minimum always holds a number.
        /// </summary>
        [DataMember]
        public int? MaxCourtTraxPerDay
        {
            set;
            get;
        }

        [DataMember]
        public int MaxEquipment
        {
            get;
            set;
        }

        [DataMember]
        public int MaxMembers
        {
            get;
            set;
        }

        [DataMember]
        public bool IsTest
        {
            get;
            set;
        }

        /// <summary>
        /// Both contract dates are nullable, so a company may have no start or end recorded.
        /// </summary>
        [DataMember]
        public DateTime? ContractStart
        {
            get;
            set;
        }

        [DataMember]
        public DateTime? ContractExpired
        {
            get;
            set;
        }

        [DataMember]
        public int ContractStatusId
        {
            get;
            set;
        }

        /// <summary>
        /// Not a separately stored value. It reads ContractStatusId through the Convert extension
        /// and writes back the enum's integer, so the two properties always agree.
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
                ContractStatusId = (int)value;
            }
        }

        [DataMember]
        public DateTime? LastSendTraxInvoice
        {
            get;
            set;
        }


    }
    
}
