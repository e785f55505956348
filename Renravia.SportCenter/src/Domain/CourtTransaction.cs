/*
 * Records one court booking per order item for sales reporting. It holds the product, the company,
 * the day, start and end attribute ids with their values, the order and item ids, a status, and an
 * optional link to a company invoice.
 */
using System;
using System.Runtime.Serialization;
using SmartStore.Core;


namespace Renravia.SportCenter.Domain
{
    // #2421: fully collect sales report: SportingCenterPartnerInvoice
    public class CourtTransaction : BaseEntity
    {
        #region prop
        [DataMember]
        public int ProductId
        {
            get;
            set;
        }

        [DataMember]
        public int CompanyId
        {
            get;
            set;
        }

        [DataMember]
        public int DayProductVariantId
        {
            get;
            set;
        }

        [DataMember]
        public DateTime DayProductVariantValue
        {
            get;
            set;
        }


        [DataMember]
        public int StartProductVariantId
        {
            get;
            set;
        }

        /// <summary>
        /// SportOrderEvents fills this from the schedule's StartProductVariantValue as-is, with no
        /// conversion along the way; the same holds for EndProductVariantValueUTC.
        /// </summary>
        [DataMember]
        public DateTime StartProductVariantValueUTC
        {
            get;
            set;
        }

        [DataMember]
        public int EndProductVariantId
        {
            get;
            set;
        }

        [DataMember]
        public DateTime EndProductVariantValueUTC
        {
            get;
            set;
        }


        [DataMember]
        public int OrderItemId
        {
            get;
            set;
        }

        [DataMember]
        public int OrderId
        {
            get;
            set;
        }

        [DataMember]
        public CourtTransactionStatus TransactionStatus
        {
            get;
            set;
        }

        [DataMember]
        public virtual SportCompanyInvoice ItemOfInvoice
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so a transaction can exist without being attached to an invoice; the
        /// transactions created in SportOrderEvents leave it unset.
        /// </summary>
        [DataMember]
        public int? ItemOfInvoiceId
        {
            get;
            set;
        }
        #endregion
    }
}
