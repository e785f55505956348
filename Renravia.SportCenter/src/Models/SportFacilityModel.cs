/*
 * Holds the view models for the facility screens: SportFacilityModel for a facility, its nested
 * CourtInvTypeItemModel for one priced time slot of a court, and CourtScheduleModel for a schedule
 * entry. Enum-typed properties are casts over stored integer Ids, so binding and mapping go
 * through the Id. These casts are read-only except CourtScheduleModel.AvailStatus, which also
 * writes back. Slot times are kept as TimeSpan and exposed as hh:mm text for editing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;
using Renravia.SportCenter.Domain;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Directory;
using SmartStore.Utilities;
using SmartStore.Web.Framework;
using SmartStore.Web.Framework.Mvc;

namespace Renravia.SportCenter.Models
{
    public class SportFacilityModel : EntityModelBase
    {
        public int TotalCount { get; set; }

        [ScaffoldColumn(false)]
        public int ProductId { get; set; }

        [ReadOnly(true), ScaffoldColumn(false)]
        [SmartResourceDisplayName("Plugins.Feed.Froogle.Products.ProductName")]
        public string Name { get; set; }
        public string SKU { get; set; }

        public int ProductTypeId { get; set; }
        /// <summary>
        /// A plain cast, so an Id with no matching enum member still yields that number as a
        /// ProductType and falls to the default case below.
        /// </summary>
        public ProductType ProductType
        {
            get { return (ProductType)this.ProductTypeId; }
        }
        public string ProductTypeName { get; set; }
        public string ProductTypeLabelHint
        {
            get
            {
                // Returns a label style name per product type, and any unlisted type yields an
                // empty string so no style applies.
                switch (this.ProductType)
                {
                    case ProductType.SimpleProduct:
                        return "smnet-hide";
                    case ProductType.GroupedProduct:
                        return "success";
                    case ProductType.BundledProduct:
                        return "info";
                    default:
                        return "";
                }
            }
        }



        public FacilityType FacilityType
        {
            get { return (FacilityType)this.FacilityTypeId; }
        }
        public int FacilityTypeId { get; set; }

        /// <summary>
        /// A null CourtTypeId gives a null CourtType; otherwise the value is cast without a range
        /// check.
        /// </summary>
        public CourtType? CourtType
        {
            get { return (CourtType?)this.CourtTypeId; }
        }
        public int? CourtTypeId { get; set; }

        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.SportFacility.Operation_Start")]
        public TimeSpan Operation_Start { get; set; }

        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.SportFacility.Operation_End")]
        public TimeSpan Operation_End { get; set; }

        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.SportFacility.TimezoneId")]
        public string TimezoneId { get; set; }

        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.SportFacility.Street")]
        public string Street { get; set; }

        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.SportFacility.City")]
        public int CityId { get; set; }
        /// <summary>
        /// The AutoMapper map from the entity ignores Cities, Areas and AvailableCountries, so
        /// mapping leaves these select lists unset.
        /// </summary>
        public IList<SelectListItem> Cities { get; set; }

        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.SportFacility.Area")]
        public int AreaId { get; set; }
        public IList<SelectListItem> Areas { get; set; }

        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.SportFacility.CountryCode")]
        public string CountryCode { get; set; }
        public IList<SelectListItem> AvailableCountries { get; set; }

        public IList<SelectListItem> AvailSchedules { get; set; }


        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.SportFacility.StateProvince")]
        public int StateProvinceId { get; set; }

        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.SportFacility.Phone")]
        public string Phone { get; set; }

        public DateTime NowCourt { get; set; }

        /// <summary>
        /// The setter is internal, so only code in this assembly can assign it.
        /// </summary>
        public BulkUpdateScheduleModel BulkUpdate { get; internal set; }



        /// <summary>
        /// Holds one court slot's start, end, price and order. The map from the entity ignores the
        /// view link fields, and the map back ignores schedules, rates and the inventory reference.
        /// </summary>
        public class CourtInvTypeItemModel : EntityModelBase
        {
            [SmartResourceDisplayName("Plugins.Renravia.SportCenter.CourtInvTypeItem.Fields.CourtInventory_Id", "CourtInventory_Id")]
            public int CourtInventory_Id { get; set; }


            [SmartResourceDisplayName("Plugins.Renravia.SportCenter.CourtInvTypeItem.Fields.Start", "StartText")]
            public string StartText
            {
                get
                {
                    // The hh part counts only hours within a day, so 9h30 shows as 09:30 but 25h
                    // shows as 01:00.
                    return Start.ToString(@"hh\:mm");
                }
                set
                {
                    // TimeSpan.Parse reads "09:30" as nine and a half hours but a bare "9" as nine
                    // days, which the getter then shows as 00:00. Null or malformed text throws.
                    Start = TimeSpan.Parse(value);
                }
            }
            public TimeSpan Start { get; set; }

            [SmartResourceDisplayName("Plugins.Renravia.SportCenter.CourtInvTypeItem.Fields.End", "EndText")]
            public string EndText
            {
                get
                {
                    return End.ToString(@"hh\:mm");
                }
                set
                {
                    End = TimeSpan.Parse(value);
                }
            }
            public TimeSpan End { get; set; }

            [SmartResourceDisplayName("Plugins.Renravia.SportCenter.CourtInvTypeItem.Fields.Price")]
            public decimal? Price { get; set; }

            [SmartResourceDisplayName("Plugins.Renravia.SportCenter.CourtInvTypeItem.Fields.OrderIndex")]
            public int OrderIndex { get; set; }

            [SmartResourceDisplayName("Plugins.Renravia.SportCenter.CourtInvTypeItem.Fields.AvailStatus")]
            [UIHint("AvailStatus")]
            public string AvailStatus { get; set; }

            /// <summary>
            /// AvailStatusId is independent of the AvailStatus text above; setting one does not
            /// change the other.
            /// </summary>
            public int AvailStatusId { get; set; }

            public string ViewEditUrl { get; set; }
            public string ViewEditText { get; set; }
        }
    }

    public class CourtScheduleModel : EntityModelBase
    {
        [SmartResourceDisplayName("Plugins.Feed.Froogle.Products.ProductName")]
        public int ProductId { get; set; }

        public int DayProductVariantId { get; set; }
        public DateTime DayProductVariantValue { get; set; }

        /// <summary>
        /// Unlike the read-only enum properties above, this one writes through to AvailStatusId, so
        /// either can be bound.
        /// </summary>
        public AvailStatus AvailStatus
        {
            get { return (AvailStatus)this.AvailStatusId; }
            set { this.AvailStatusId = (int)value; }
        }
        public int AvailStatusId { get; set; }

        public int InvTypeItem_Id { get; set; }

        public int StartProductVariantId { get; set; }
        public DateTime StartProductVariantValue { get; set; }

        public int EndProductVariantId { get; set; }
        public DateTime EndProductVariantValue { get; set; }


        /// <summary>
        /// Both are nullable, so a schedule entry may have no cart item or order item.
        /// </summary>
        public int? ShoppingCartItemId { get; set; }
        public int? OrderItemId { get; set; }

        public decimal? Price { get; set; }
    }
}
