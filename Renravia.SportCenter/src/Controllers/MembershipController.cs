/*
 * An admin MVC controller with a plugin configuration view and a customer edit tab.
 * CustomerEditTab builds a CustomerSPCModel for the given customer and puts gender and age-group
 * choices in ViewBag. It returns a partial view whose form fields are posted under a fixed prefix.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using SmartStore.Web.Framework.Controllers;
using SmartStore.Services.Configuration;
using SmartStore.Services.Catalog;
using SmartStore.Core.Domain.Common;
using SmartStore.Services;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Web.Framework;
using SmartStore.Core.Domain.Directory;
using SmartStore;

namespace Renravia.SportCenter.Controllers {
    [AdminAuthorize]
    public class MembershipController : PluginControllerBase {
        private readonly SportCenterSetting _sportCenterSetting;
        private readonly IProductService _productService;
        private readonly AdminAreaSettings _adminAreaSettings;
        private readonly ICommonServices _services;
        private readonly ISettingService _settingService;
        private readonly IProductAttributeService _productAttributeService;
        
        public MembershipController(SportCenterSetting sportCenterSetting, ISettingService settingService ,
            IProductService productService, IProductAttributeService productAttributeService,
            AdminAreaSettings adminAreaSettings, ICommonServices services) {
            this._settingService = settingService;
            this._sportCenterSetting = sportCenterSetting;
            this._productService = productService;
            this._productAttributeService = productAttributeService;
            this._adminAreaSettings = adminAreaSettings;
            this._services = services;
        }

        /// <summary>
        /// Renders only as a child action inside the admin, and the view gets no model.
        /// </summary>
        [AdminAuthorize, ChildActionOnly]
        public ActionResult Configure() {
            return View();
        }



        public ActionResult CustomerEditTab(int customerId, string tabName, string viewPath = null)
        {
            // Only CustomerId is set; no stored data is loaded here.
            var model = new Models.CustomerSPCModel
            {
                CustomerId=customerId,
            };


            // Each select list uses the stored value as Value and a localized label from T as
            // Text.
            ViewBag.AvailableGenders = new List<SelectListItem>
            {
                new SelectListItem {Value = "male", Text = T("Plugins.Feed.Froogle.GenderMale")},
                new SelectListItem {Value = "female", Text = T("Plugins.Feed.Froogle.GenderFemale")},
                new SelectListItem {Value = "unisex", Text = T("Plugins.Feed.Froogle.GenderUnisex")}
            };
            ViewBag.AvailableAgeGroups = new List<SelectListItem>
            {
                new SelectListItem {Value = "adult", Text = T("Plugins.Feed.Froogle.AgeGroupAdult")},
                new SelectListItem {Value = "kids", Text = T("Plugins.Feed.Froogle.AgeGroupKids")}
            };


            // The view is the supplied viewPath, or else _CreateOrUpdate. plus tabName; tab
            // Settings gives _CreateOrUpdate.Settings.
            var result = PartialView(viewPath.NullEmpty() ?? "_CreateOrUpdate." + tabName, model);
            // With HtmlFieldPrefix set, the partial's inputs render as
            // CustomProperties[GMC].Field, so their values bind under that key when the enclosing
            // form is posted.
            result.ViewData.TemplateInfo = new TemplateInfo
            {
                HtmlFieldPrefix = "CustomProperties[GMC]"
            };

            return result;
        }

    }
}
