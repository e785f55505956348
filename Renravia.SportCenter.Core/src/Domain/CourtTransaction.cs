using System;
using System.Runtime.Serialization;
using SmartStore.Core;

namespace Renravia.SportCenter.Domain
{
    /// <summary>
    /// Keep existing numbers when adding states; CancelledBeforePayment sits at 41, just after
    /// Cancelled.
    /// </summary>
    public enum CourtTransactionStatus
    {
        Pending = 10,
        Timeout = 15,
        Processing = 20,
        Complete = 30,
        Cancelled = 40,
        CancelledBeforePayment = 41,
    }

    //retain this table as audit log even if product is deleted.
    public class CourtTransaction : BaseEntity
    {
        //reference data
        #region mandatory fields
        [DataMember]
        public int ProductId { get; set; }//related Product

        [DataMember]
        public int CompanyId { get; set; }//merchant who offers this product

        [DataMember]
        public int DayProductVariantId { get; set; }

        [DataMember]
        public DateTime DayProductVariantValue { get; set; }

        #region time slot
        [DataMember]
        public int StartProductVariantId { get; set; }

        /// <summary>
        /// Start and end are named UTC, unlike DayProductVariantValue; compare them with the day
        /// only after putting both in the same time zone.
        /// </summary>
        [DataMember]
        public DateTime StartProductVariantValueUTC { get; set; }

        [DataMember]
        public int EndProductVariantId { get; set; }

        [DataMember]
        public DateTime EndProductVariantValueUTC { get; set; }
        #endregion

        [DataMember]
        public int OrderItemId { get; set; }//order item can refer to the main product or the variant

        [DataMember]
        public int OrderId { get; set; }//reference to the order

        [DataMember]
        public CourtTransactionStatus TransactionStatus { get; set; }

        [DataMember]
        public virtual SportCompanyInvoice ItemOfInvoice { get; set; }
        /// <summary>
        /// Null while no invoice holds this transaction.
        /// </summary>
        [DataMember]
        public int? ItemOfInvoiceId { get; set; }

        #endregion
    }
}
