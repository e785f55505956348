/*
 * Holds one court booking slot for a product: its day, its start and end times, and its
 * availability status. Each of the day, start and end is kept as a variant id paired with a
 * DateTime value. The slot can link to a shopping cart item, an order item, a variant combination
 * and an inventory type item, and it can carry a price.
 */
using System;
using System.Runtime.Serialization;
using SmartStore.Core;

namespace Renravia.SportCenter.Domain
{
    [DataContract]
    public class CourtSchedule  : BaseEntity
    {
        [DataMember]
        public int ProductId { get; set; }
        [DataMember]
        public int DayProductVariantId { get; set; }
        [DataMember]
        public DateTime DayProductVariantValue { get; set; }
        [DataMember]
        public AvailStatus AvailStatus
        {
            // The status is not stored on its own; it is cast from AvailStatusId, and an int with
            // no matching enum member casts without error.
            get { return (AvailStatus)this.AvailStatusId; }
            set { this.AvailStatusId = (int)value; }
        }
        [DataMember]
        public int AvailStatusId { get; set; }
        [DataMember]
        public int InvTypeItem_Id { get; set; }
        [DataMember]
        public int StartProductVariantId { get; set; }
        [DataMember]
        public DateTime StartProductVariantValue { get; set; }
        [DataMember]
        public int EndProductVariantId { get; set; }
        [DataMember]
        public DateTime EndProductVariantValue { get; set; }
        [DataMember]
        public Nullable<int> ShoppingCartItemId { get; set; }
        [DataMember]
        public Nullable<int> OrderItemId { get; set; }
        [DataMember]
        public Nullable<decimal> Price { get; set; }
        /// <summary>
        /// It has no DataMember attribute, so the data contract serializer leaves this navigation
        /// property out.
        /// </summary>
        public virtual CourtInvTypeItem InvTypeItem { get; set; }
        /// <summary>
        /// The internal setter allows only code in this assembly to assign it.
        /// </summary>
        [DataMember]
        public Nullable<int> ProductVariantCombinationId { get; internal set; }
    }
}
