using System;
using System.Runtime.Serialization;
using SmartStore.Core;

namespace Renravia.SportCenter.Domain
{
    /// <summary>
    /// One slot of a product on a playing date; the Day, Start and End variant ids tie it to
    /// product attributes, and the matching values hold the concrete date and times.
    /// </summary>
    [DataContract]
    public class CourtSchedule : BaseEntity
    {
        #region order item information for sold schedules

        [DataMember]
        public int ProductId { get; set; }

        #region date
        [DataMember]
        public int DayProductVariantId { get; set; } //refers to the product attribute id named "Day", maps to value of "Day"

        [DataMember]
        public DateTime DayProductVariantValue { get; set; } //playing date
        #endregion

        #region time slot
        //50 min

        [DataMember]
        public AvailStatus AvailStatus { get { return (AvailStatus)AvailStatusId; } set { AvailStatusId = (int)value; } }

        /// <summary>
        /// Stored value behind AvailStatus; the cast there does no range check.
        /// </summary>
        [DataMember]
        public int AvailStatusId { get; set; }

        //these two are of pattern "Start_HH:mm"
        [DataMember]
        public int InvTypeItem_Id { get; set; } //refer to value of "Start_HH:mm"

        [DataMember]
        public int StartProductVariantId { get; set; } //refers to the product attribute id named "Start_HH:mm", maps to value of "Start_HH:mm"

        [DataMember]
        public DateTime StartProductVariantValue { get; set; }

        [DataMember]
        public int EndProductVariantId { get; set; } //this is the varian association for the option "End_HH:mm"

        [DataMember]
        public DateTime EndProductVariantValue { get; set; }

        //05:45 - 06:35
        public virtual CourtInvTypeItem InvTypeItem { get; set; }

        //ShoppingCartItem Id
        [DataMember]
        public int? ShoppingCartItemId { get; set; }

        /// <summary>
        /// Nullable, like ShoppingCartItemId, so a schedule can exist with no order item.
        /// </summary>
        [DataMember]
        public int? OrderItemId { get; set; }
        #endregion 

        [DataMember]
        public decimal? Price { get; set; }
        #endregion
        [DataMember]
        public int? ProductVariantCombinationId { get; set; }
    }
}
