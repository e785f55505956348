/*
 * An admin controller for the sport center plugin. The Configure pair reads and saves
 * SportCenterSetting. GET fills a model from the current settings plus lists of product and
 * specification attributes; POST copies the model back, saves it through ISettingService and
 * re-renders through GET. CompanyEditTab serves the company tabs, choosing by target between the
 * sport company settings form, a court list built from the company's products and their
 * facilities, and a court transaction list that can be limited to today.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using SmartStore.Web.Framework.Controllers;
using SmartStore.Services.Configuration;
using SmartStore.Services.Catalog;
using SmartStore.Core.Domain.Common;
using SmartStore.Services;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Data;
using SmartStore.Services.Customers;
using SmartStore.Services.Security;
using Renravia.SportCenter.Models;
using Renravia.SportCenter.Services;

namespace Renravia.SportCenter.Controllers {
    [AdminAuthorize]
    public class SportCenterController : PluginControllerBase {
        /// <summary>
        /// GET Configure and the company defaults read this settings instance, and POST Configure
        /// writes to it.
        /// </summary>
        private SportCenterSetting _sportCenterSetting;
        private readonly IProductService _productService;
        private readonly AdminAreaSettings _adminAreaSettings;
        private readonly ICommonServices _commonService;
        private readonly ISettingService _settingService;
        private readonly IProductAttributeService _productAttributeService;
        private readonly ISpecificationAttributeService _specAttributeService;
        private readonly SmartStore.Services.Stores.IStoreService _storeService;
        /// <summary>
        /// Queried directly in CompanyEditTab to filter products by Company_Id.
        /// </summary>
        private readonly IRepository<Product> _productRepository;
        private readonly ICompanyService _companyService;
        private readonly ISportCompanyService _sportCompanyService;
        private readonly ISportFacilityService _sportFacilityService;
        private readonly ICourtTransactionService _courtTransactionService;
        private readonly IPermissionService _permissionService;
        public SportCenterController(SportCenterSetting sportCenterSetting, ISettingService settingService ,
            IProductService productService,
            IProductAttributeService productAttributeService,
            ISpecificationAttributeService specAttributeService,
            SmartStore.Services.Stores.IStoreService storeService,
            AdminAreaSettings adminAreaSettings, ICommonServices commonService,
            IRepository<Product> productRepository,
            ICompanyService companyService,
            ISportCompanyService sportCompanyService,
            ISportFacilityService sportFacilityService,
            ICourtTransactionService courtTransactionService,
            IPermissionService permissionService) {
            this._settingService = settingService;
            this._sportCenterSetting = sportCenterSetting;
            this._productService = productService;
            this._productAttributeService = productAttributeService;
            this._adminAreaSettings = adminAreaSettings;
            this._commonService = commonService;
            this._storeService = storeService;
            this._specAttributeService = specAttributeService;
            this._productRepository = productRepository;
            this._companyService = companyService;
            this._sportCompanyService = sportCompanyService;
            this._sportFacilityService = sportFacilityService;
            this._courtTransactionService = courtTransactionService;
            this._permissionService = permissionService;
        }

        /// <summary>
        /// The GET side of the settings form, also called by POST to re-render.
        /// </summary>
        [AdminAuthorize, ChildActionOnly]
        public ActionResult Configure() {
            var model = new SportCenterSettingModel();

            // Dropdown options use the attribute id as Value and its name as Text, so the chosen
            // settings store attribute ids.
            model.ProductAttributes = _productAttributeService.GetAllProductAttributes().Select(o =>
                new SelectListItem {
                    Value = o.Id.ToString(),
                    Text = o.Name
                }).ToList();

            model.SpecificationAttributes = _specAttributeService.GetSpecificationAttributes().Select(o => new SelectListItem {
                Value = o.Id.ToString(),
                Text = o.Name
            }).ToList();

            // Settings are copied one field at a time, so a new setting field needs a line here
            // and one in the POST action.
            model.Enabled = _sportCenterSetting.Enabled;
            model.ProdAttrId_Day = _sportCenterSetting.ProdAttrId_Day;
            model.ProdAttrId_InvTypeCode = _sportCenterSetting.ProdAttrId_InvTypeCode;
            model.SpecAttrId_CourtFloorType = _sportCenterSetting.SpecAttrId_CourtFloorType;
            model.ProdAttrId_Start = _sportCenterSetting.ProdAttrId_Start;
            model.ProdAttrId_End = _sportCenterSetting.ProdAttrId_End;
            model.SpecAttrId_City = _sportCenterSetting.SpecAttrId_City;
            model.SpecAttrId_Area = _sportCenterSetting.SpecAttrId_Area;
            model.MinCourtTraxPerDay = _sportCenterSetting.MinCourtTraxPerDay;
            model.MaxCourtTraxPerDay = _sportCenterSetting.MaxCourtTraxPerDay;
            model.MaxEquipment = _sportCenterSetting.MaxEquipment;
            model.IntervalBookingTimeInMinutes = _sportCenterSetting.IntervalBookingTimeInMinutes;
            model.MaxMembersPerCompany = _sportCenterSetting.MaxMembersPerCompany;
            model.DurationContractPeriod = _sportCenterSetting.DurationContractPeriod;

            return View(model);
        }

        [HttpPost, AdminAuthorize, ChildActionOnly]
        public ActionResult Configure(SportCenterSettingModel model, FormCollection form) {
            // An invalid post saves nothing and re-renders through GET, which rebuilds the form
            // from the stored settings and attribute lists.
            if (!ModelState.IsValid) {
                return Configure();
            }

            //save settings
            _sportCenterSetting.Enabled = model.Enabled;

            _sportCenterSetting.ProdAttrId_Day =  model.ProdAttrId_Day;
            _sportCenterSetting.ProdAttrId_InvTypeCode = model.ProdAttrId_InvTypeCode;
            _sportCenterSetting.ProdAttrId_Start = model.ProdAttrId_Start;
            _sportCenterSetting.ProdAttrId_End = model.ProdAttrId_End;
            _sportCenterSetting.SpecAttrId_CourtFloorType = model.SpecAttrId_CourtFloorType;
            _sportCenterSetting.SpecAttrId_City = model.SpecAttrId_City;
            _sportCenterSetting.SpecAttrId_Area = model.SpecAttrId_Area;

            _sportCenterSetting.MinCourtTraxPerDay = model.MinCourtTraxPerDay;
            _sportCenterSetting.MaxCourtTraxPerDay = model.MaxCourtTraxPerDay;
            _sportCenterSetting.MaxEquipment = model.MaxEquipment;
            _sportCenterSetting.MaxMembersPerCompany = model.MaxMembersPerCompany;
            _sportCenterSetting.DurationContractPeriod = model.DurationContractPeriod;
            _sportCenterSetting.IntervalBookingTimeInMinutes = model.IntervalBookingTimeInMinutes;


            // SaveSetting stores the whole settings object, and the GET call below then shows the
            // saved values.
            _settingService.SaveSetting(_sportCenterSetting);


            return Configure();
        }

        /// <summary>
        /// The company tabs that SportCompanyEvents adds: SPC_Setting, SPC_Courts, SPC_CheckIn, SCP_Court_Transactions
        /// </summary>
        public ActionResult CompanyEditTab(int id, string target) {
            // Access is checked here as well as by AdminAuthorize; without ManageCatalog, plain
            // error text is returned instead of a view.
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCatalog))
                return Content("Error while loading template: Access denied.");

            // The company's non-deleted products feed the courts tab and the court names on the
            // transaction tabs.
            var products = _productRepository.Table.Where(o => o.Company_Id == id && !o.Deleted).ToList();

            if (target == "SPC_Setting") {
                var spc = _sportCompanyService.GetSportCompanybyCompanyId(id);
                // An existing sport company record is mapped to the model; otherwise defaults come
                // from the plugin settings, with MaxMembersPerCompany becoming MaxMembers.
                var model = spc != null ? spc.ToModel() : new SportCompanyModel {
                    MinCourtTraxPerDay = _sportCenterSetting.MinCourtTraxPerDay,
                    MaxCourtTraxPerDay = _sportCenterSetting.MaxCourtTraxPerDay,
                    MaxEquipment = _sportCenterSetting.MaxEquipment,
                    MaxMembers = _sportCenterSetting.MaxMembersPerCompany
                };
                model.CompanyId = id;
                // The name is taken from the base company record.
                model.Name = _companyService.GetCompanyById(id).Name;
                // Contract status choices list every ContractStatusType value, with its integer as
                // Id and its enum name as text, and preselect model.ContractStatusId.
                model.ContractStatusTypeList = new SelectList(Enum.GetValues(typeof(ContractStatusType)).Cast<ContractStatusType>()
                    .Select(o => new { Id = (int)o, Name = o.ToString() }), "Id", "Name", model.ContractStatusId);

                var result = PartialView("_CreateOrUpdate." + target, model);
                // With this prefix, form fields post as CustomProperties[SPCCOMPANY].Field.
                result.ViewData.TemplateInfo = new TemplateInfo { HtmlFieldPrefix = "CustomProperties[SPCCOMPANY]" };
                return result;
            }

            if (target == "SPC_Courts") {
                // Facilities are fetched for all the company's product ids in one page of up to
                // int.MaxValue rows. Each is then joined to its product for name, SKU, type and
                // published flag.
                var courts = _sportFacilityService.GetFacilitiesByProductIds(products.Select(o => o.Id).ToList(), 0, int.MaxValue).Select(o => {
                    // First finds a product because facilities were queried by these same product
                    // ids.
                    var product = products.First(p => p.Id == o.ProductId);
                    return new SportCompanyModel.SportFacilityModel {
                        Id = o.Id,
                        CompanyId = id,
                        ProductId = o.ProductId,
                        FacilityName = product.Name,
                        Sku = product.Sku,
                        ProductTypeName = product.ProductType.ToString(),
                        Published = product.Published,
                        FacilityTypeId = o.FacilityTypeId,
                        FacilityTypeString = o.FacilityType.ToString(),
                        CourtTypeId = o.CourtTypeId,
                        CourtType = o.CourtType.ToString()
                    };
                }).ToList();
                return PartialView("_CreateOrUpdate." + target, courts);
            }

            // Any target other than the two above falls through to the transaction list, filtered
            // to this company.
            var transactions = _courtTransactionService.GetAllCourtTransactions().Where(o => o.CompanyId == id);
            if (target == "SPC_CheckIn")
                transactions = transactions.Where(o => o.DayProductVariantValue == DateTime.Today);

            // Maps product id to name so the view can show court names for transactions.
            ViewBag.Courts = products.ToDictionary(o => o.Id, o => o.Name);
            // Both transaction targets share one view, ordered by start time in UTC.
            return PartialView("_CreateOrUpdate.SPC_Transactions", transactions.OrderBy(o => o.StartProductVariantValueUTC).ToList());
        }

    }
}
