/*
 * One reserved court slot: the product, its owning company, the chosen day and schedule
 * attributes, the chosen date and the schedule value id. The nullable cart-item and order-item ids
 * tie the slot to a basket or an order.
 */
using System;
using System.Runtime.Serialization;
using SmartStore.Core;
using SmartStore.Core.Domain;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Common;
using SmartStore.Core.Domain.Customers;
using SmartStore.Core.Domain.Localization;
using SmartStore.Core.Domain.Media;
using SmartStore.Core.Domain.Orders;
using SmartStore.Utilities;



namespace Renravia.SportCenter.Domain {
    [DataContract]
    public class AvailScheduleReserved : BaseEntity {

        [DataMember]
        public int ProductId { get; set; }

        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public int DayProductVariantId { get; set; }
        
        [DataMember]
        public int ScheduleProductVariantId { get; set; }

		/// <summary>
		/// Holds the parsed date itself rather than an attribute value id, so lookups compare dates
		/// directly.
		/// </summary>
		[DataMember]
		public DateTime DayProductVariantValue { get; set; }
        
        [DataMember]
        public int ScheduleProductVariantValueId { get; set; }
        
        [DataMember]
        public int? ShoppingCartItemId { get; set; }

		[DataMember]
		public int? OrderItemId { get; set; }
	}
}
