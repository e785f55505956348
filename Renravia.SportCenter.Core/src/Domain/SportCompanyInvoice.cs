/*
 * SportCompanyInvoice groups a company's court transactions, with the date it was created and an
 * optional sent date.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SmartStore.Core;

namespace Renravia.SportCenter.Domain
{
    //trax = transaction
    [DataContract]
    public class SportCompanyInvoice : BaseEntity
    {
        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public DateTime Created { get; set; }

        [DataMember]
        public DateTime? Sent { get; set; }

        private ICollection<CourtTransaction> _transactions;

        /// <summary>
        /// On first read with nothing assigned, the getter creates an empty HashSet, so the invoice
        /// always exposes a collection.
        /// </summary>
        [DataMember]
        public virtual ICollection<CourtTransaction> Transactions
        {
            get { return _transactions ?? (_transactions = new HashSet<CourtTransaction>()); }
            protected set { _transactions = value; }
        }
    }
}
