/*
 * Carries the sport center plugin's settings as a form model. They are an on/off switch, the ids
 * of the product and specification attributes the plugin uses, and per-day court transaction
 * limits. They also include equipment and member caps, a contract duration and a booking interval
 * in minutes. Display labels come from resource keys under the plugin's Settings.Fields prefix.
 * Two lists of SelectListItem, the MVC dropdown entry type, carry attribute choices alongside the
 * stored ids.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using System.Web.Routing;
using SmartStore;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Common;
using SmartStore.Web.Framework;
using SmartStore.Web.Framework.Mvc;

namespace Renravia.SportCenter.Models
{
    public partial class SportCenterSettingModel : ModelBase
	{
		/// <summary>
		/// (modul) Aktif / Non-Aktif module
		/// </summary>
		[SmartResourceDisplayName("Plugins.Renravia.SportCenter.Settings.Fields.Enabled")]
		public bool Enabled { get; set; }

        /// <summary>
        /// (modul) Product Attribute for Day
		/// </summary>
		[SmartResourceDisplayName("Plugins.Renravia.SportCenter.Settings.Fields.ProductAttributeDay")]
		public int ProdAttrId_Day { get; set; }

		/// <summary>
		/// (modul) Product Attribute for CourtFloorType
		/// </summary>
		[SmartResourceDisplayName("Plugins.Renravia.SportCenter.Settings.Fields.ProductAttributeCourtFloor")]
		public int SpecAttrId_CourtFloorType { get; set; }

        /// <summary>
		/// (modul) Specification Attribute for City
		/// </summary>
		[SmartResourceDisplayName("Plugins.Renravia.SportCenter.Settings.Fields.SpecificationAttributeCity")]
		public int SpecAttrId_City { get; set; }
        /// <summary>
		/// (modul) Specification Attribute for Area
		/// </summary>
		[SmartResourceDisplayName("Plugins.Renravia.SportCenter.Settings.Fields.SpecificationAttributeArea")]
		public int SpecAttrId_Area { get; set; }

        /// <summary>
        /// Stored as plain ints, so unlike the nullable company-level maximum in SportCompanyModel,
        /// neither limit can be left empty in this form model.
        /// </summary>
        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Settings.Fields.MinCourtTraxPerDay")]
        public int MinCourtTraxPerDay { get; set; }

        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Settings.Fields.MaxCourtTraxPerDay")]
        public int MaxCourtTraxPerDay { get; set; }

        /// <summary>
        /// Kept as free text; nothing in this model parses or checks it as a duration.
        /// </summary>
        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Settings.Fields.DurationContractPeriod")]
        public string DurationContractPeriod { get; set; }

        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Settings.Fields.MaxEquipment")]
        public int MaxEquipment { get; set; }

        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Settings.Fields.MaxMembersPerCompany")]
        public int MaxMembersPerCompany { get; set; }


        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Settings.Fields.IntervalBookingTimeInMinutes")]
        public int IntervalBookingTimeInMinutes { get; set; }
        
        /// <summary>
        /// Internal setters mean only this assembly can assign these dropdown entry lists; they are
        /// null until it does.
        /// </summary>
        public IList<SelectListItem> ProductAttributes { get; internal set; }

        public IList<SelectListItem> SpecificationAttributes { get; internal set; }


        /// <summary>
        /// More product attribute ids, stored as ints in the same form as ProdAttrId_Day.
        /// </summary>
        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Settings.Fields.ProdAttrId_End")]
        public int ProdAttrId_End { get; set; }

        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Settings.Fields.ProdAttrId_Start")]
        public int ProdAttrId_Start { get; set; }

        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Settings.Fields.ProdAttrId_InvTypeCode")]
        public int ProdAttrId_InvTypeCode { get; set; }

        #region Nested classes

        /// <summary>
        /// Nested type pairing a specification attribute option with a decimal amount and a
        /// currency held as a string.
        /// </summary>
        public class TraxFeeModel
        {
            public SpecificationAttributeOption Option { get; set; }
            public decimal Amount { get; set; }
            public string Currency { get; set; }
        }
        #endregion

    }
}
