/*
 * Groups court transactions under one company invoice and keeps the creation time and an optional
 * send time.
 */
using SmartStore.Core;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Renravia.SportCenter.Domain
{
    [DataContract]
    public class SportCompanyInvoice : BaseEntity
    {
        private ICollection<CourtTransaction> _transactions;

        [DataMember]
        public int CompanyId { get; set; }
        [DataMember]
        public DateTime Created { get; set; }
        [DataMember]
        public DateTime? Sent { get; set; }

        [DataMember]
        public virtual ICollection<CourtTransaction> Transactions 
        {
            get {
                // The set is created on first read, so callers never receive null and can add to
                // the collection directly.
                return _transactions ?? (_transactions = new HashSet<CourtTransaction>());
            }
            // Because the setter is protected, outside code can change the collection's contents
            // but cannot replace it.
            protected set { _transactions = value; }
        }
    }
}
