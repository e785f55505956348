/*
 * Defines the model for a sport company's contract terms and limits, with a nested
 * SportFacilityModel for one of its facility products. Contract status is stored in the int
 * ContractStatusId and exposed as ContractStatusType through a wrapper property, so both names
 * read and write the same value. SportFacilityModel likewise reads its FacilityType enum from
 * FacilityTypeId, while separate string fields back the UI-hinted editors. Both types extend
 * EntityModelBase, and display labels come from the named resource keys.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using Renravia.SportCenter.Domain;
using SmartStore;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Common;
using SmartStore.Web.Framework;
using SmartStore.Web.Framework.Mvc;

namespace Renravia.SportCenter.Models
{
    public partial class SportCompanyModel : EntityModelBase
    {
        /// <summary>
        /// ScaffoldColumn(false) keeps this property out of templates generated for the whole
        /// model, such as EditorForModel.
        /// </summary>
        [ScaffoldColumn(false)]
        public int CompanyId { get; set; }

        /// <summary>
        /// Hidden from scaffolded templates and marked read-only in the model metadata, so it only
        /// appears where a view renders it explicitly.
        /// </summary>
        [ScaffoldColumn(false)]
        [ReadOnly(true)]
        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Company.Fields.CompanyName")]
        public string Name { get; set; }

        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Company.Fields.MinCourtTransactions")]
        public int MinCourtTraxPerDay { get; set; }

        /// <summary>
        /// Nullable, unlike MinCourtTraxPerDay, so a company can have no maximum set.
        /// </summary>
        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Company.Fields.MaxCourtTraxPerDay")]
        public int? MaxCourtTraxPerDay { get; set; }

        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Company.Fields.MaxEquipment")]
        public int MaxEquipment { get; set; }

        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Company.Fields.MaxMembers")]
        public int MaxMembers { get; set; }

        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Company.Fields.FeeAmountPerCourtTransaction")]
        public decimal FeeAmountPerCourtTransaction { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is test
        /// </summary>
        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Company.Fields.IsTest")]
        public bool IsTest { get; set; }

        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Company.Fields.ContractStart")]
        public DateTime? ContractStart { get; set; }

        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Company.Fields.ContractExpired")]
        public DateTime? ContractExpired { get; set; }

        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Company.Fields.LastSendTraxInvoice")]
        public DateTime? LastSendTraxInvoice { get; set; }

        public int ContractStatusId { get; set; }
        
        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Company.Fields.ContractStatus")]
        public ContractStatusType ContractStatus
        {
            // The getter converts the stored int on each read and the setter casts the enum back.
            // Assigning an enum member whose underlying value is 2 therefore stores
            // ContractStatusId = 2.
            get { return ContractStatusId.Convert<ContractStatusType>(); }
            set
            {
                ContractStatusId = (int)value;
            }
        }

        public SelectList ContractStatusTypeList { get; internal set; }
       

        public partial class SportFacilityModel : EntityModelBase
        {
            /// <summary>
            /// Nested facility model: CompanyId ties each facility to a company, and ProductId ties
            /// it to its product.
            /// </summary>
            public int CompanyId { get; set; }

            public int ProductId { get; set; }

            [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Court.Fields.FacilityName")]
            public string FacilityName { get; set; }

            [SmartResourceDisplayName("Admin.Catalog.Products.Fields.Sku")]
            public string Sku { get; set; }

            [SmartResourceDisplayName("Admin.Catalog.Products.Fields.ProductType")]
            public string ProductTypeName { get; set; }

            public string ProductTypeLabelHint { get; set; }

            [SmartResourceDisplayName("Admin.Catalog.Products.Fields.Published")]
            public bool Published { get; set; }

            public FacilityType FacilityType
            {
                // Get-only direct cast of FacilityTypeId. An id with no matching enum member still
                // casts and yields an unnamed enum value.
                get { return (FacilityType)this.FacilityTypeId; }
            }

            /// <summary>
            /// FacilityTypeString is set on its own and is not derived from FacilityTypeId, so the
            /// two have to be kept in step where the model is filled; CourtType and CourtTypeId
            /// below follow the same pattern.
            /// </summary>
            [UIHint("FacilityType")]
            [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Court.Fields.FacilityType")]
            public string FacilityTypeString { get; set; }
            [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Court.Fields.FacilityType")]
            public int FacilityTypeId { get; set; }

            [SmartResourceDisplayName("Plugins.Renravia.SportCenter.Court.Fields.CourtType")]
            public int? CourtTypeId { get; set; }
            [UIHint("CourtType")]
            public string CourtType { get; set; }
        }
    } 
}
