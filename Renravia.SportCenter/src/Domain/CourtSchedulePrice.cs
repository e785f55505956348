/*
 * Holds a price for a court time slot on one specific day. It links to its CourtInvTypeItem
 * through InvTypeItem_Id and is tagged with the product and with the day variant's id and date
 * value.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Utilities;
using SmartStore.Core;

namespace Renravia.SportCenter.Domain
{
    [DataContract]
    public class CourtSchedulePrice : BaseEntity
    {
        #region Propeties

        [DataMember]
        public int ProductId { get; set; }

        [DataMember]
        public decimal Price { get; set; }

        #region mapping to CourtInventoryTypeItem

        [DataMember]
        public int InvTypeItem_Id { get; set; }
        
        [DataMember]
        public int DayProductVariantId { get; set; }

        [DataMember]
        public DateTime DayProductVariantValue { get; set; }

        public virtual CourtInvTypeItem InvTypeItem { get; set; }
        #endregion


        #endregion
    }
}
