using System.Linq;
using System.Web;
using System.Web.Mvc;
using SmartStore.Web.Framework.Controllers;
using SmartStore.Services.Configuration;
using SmartStore.Services.Catalog;
using SmartStore.Core.Domain.Common;
using SmartStore.Services;
using SmartStore.Core.Domain.Catalog;

namespace Renravia.SportCenter.Controllers {
    [AdminAuthorize]
    public class SportCenterController : PluginControllerBase {
        private SportCenterSetting _sportCenterSetting;
        private readonly IProductService _productService;
        private readonly AdminAreaSettings _adminAreaSettings;
        private readonly ICommonServices _commonService;
        private readonly ISettingService _settingService;
        private readonly IProductAttributeService _productAttributeService;
        private readonly ISpecificationAttributeService _specAttributeService;
        private readonly SmartStore.Services.Stores.IStoreService _storeService;
        public SportCenterController(SportCenterSetting sportCenterSetting, ISettingService settingService ,
            IProductService productService,
            IProductAttributeService productAttributeService,
            ISpecificationAttributeService specAttributeService,
            SmartStore.Services.Stores.IStoreService storeService,
            AdminAreaSettings adminAreaSettings, ICommonServices commonService) {
            this._settingService = settingService;
            this._sportCenterSetting = sportCenterSetting;
            this._productService = productService;
            this._productAttributeService = productAttributeService;
            this._adminAreaSettings = adminAreaSettings;
            this._commonService = commonService;
            this._storeService = storeService;
            this._specAttributeService = specAttributeService;
        }

        [AdminAuthorize, ChildActionOnly]
        public ActionResult Configure() {
            var model = new Models.SportCenterSettingModel();

            model.ProductAttributes = _productAttributeService.GetAllProductAttributes().Select(o =>
                new SelectListItem {
                    Value = o.Id.ToString(),
                    Text = o.Name
                }).ToList();

            model.SpecificationAttributes = _specAttributeService.GetSpecificationAttributes().Select(o => new SelectListItem {
                Value = o.Id.ToString(),
                Text = o.Name
            }).ToList();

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
        public ActionResult Configure(Models.SportCenterSettingModel model, FormCollection form) {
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


            _settingService.SaveSetting(_sportCenterSetting);


            return Configure();
        }

    }
}
