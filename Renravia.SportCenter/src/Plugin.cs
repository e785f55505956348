/*
 * The sport center plug-in. Install seeds the en-US sample data, then builds SportCenterSetting by
 * looking up product and specification attributes by alias or name. After that it imports
 * resources, installs permissions and creates three scheduled tasks. Uninstall removes the tasks,
 * permissions, setting and resource strings. It does not remove the seeded data.
 * GetConfigurationRoute points the host's configure page to this plug-in's own controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Routing;
using Autofac.Features.Metadata;
using Renravia.SportCenter.Data.Setup;
using Renravia.SportCenter.Infrastructure.Installation;
using Renravia.SportCenter.Services;
using SmartStore.Core.Data;
using SmartStore.Core.Domain.Localization;
using SmartStore.Core.Plugins;
using SmartStore.Data;
using SmartStore.Services.Catalog;
using SmartStore.Services.Configuration;
using SmartStore.Services.Localization;
using SmartStore.Services.Security;

namespace Renravia.SportCenter
{
    /// <summary>
    /// The sport center plug-in: installs the sample data, settings, resources, permissions and tasks
    /// </summary>
    public class Plugin : BasePlugin, IConfigurable
    {
        private readonly ISettingService _settingService;
        private readonly ILocalizationService _localizationService;
        private readonly IPermissionService _permissionService;
        private readonly ISportCenterService _sportCenterService;
        private readonly IProductAttributeService _productAttributeService;
        private readonly ISpecificationAttributeService _specificationAttributeService;
        private readonly IDbContext _dbContext;
        /// <summary>
        /// Seed data sets, one per language. Each is tagged with metadata that gives its culture
        /// and language name.
        /// </summary>
        private readonly IEnumerable<Meta<SpcInvariantSeedData, SpcInstallationAppLanguageMetadata>> _seedData;

        public Plugin(
            ISettingService settingService,
            ILocalizationService localizationService,
            IPermissionService permissionService,
            ISportCenterService sportCenterService,
            IProductAttributeService productAttributeService,
            ISpecificationAttributeService specificationAttributeService,
            IDbContext dbContext,
            IEnumerable<Meta<SpcInvariantSeedData, SpcInstallationAppLanguageMetadata>> seedData)
        {
            _settingService = settingService;
            _localizationService = localizationService;
            _permissionService = permissionService;
            _sportCenterService = sportCenterService;
            _productAttributeService = productAttributeService;
            _specificationAttributeService = specificationAttributeService;
            _dbContext = dbContext;
            _seedData = seedData;
        }

        /// <summary>
        /// The area value matches the area data token that RouteProvider sets on every plug-in
        /// route, so the controller and its views are found in this plug-in.
        /// </summary>
        public void GetConfigurationRoute(out string actionName, out string controllerName, out RouteValueDictionary routeValues)
        {
            actionName = "Configure";
            controllerName = "SportCenter";
            routeValues = new RouteValueDictionary() { { "area", "Renravia.SportCenter" } };
        }

        /// <summary>
        /// Seeding runs before the setting is built. The lookups below use First, so installation
        /// throws if any named product or specification attribute is missing after seeding.
        /// </summary>
        public override void Install()
        {
            // First throws if no seed data is registered for the "en-US" culture.
            var seedData = _seedData.First(o => o.Metadata.Culture == "en-US");
            var seeder = new SpcInstallDataSeeder(new SpcSeedDataConfiguration
            {
                Language = new Language { Name = seedData.Metadata.Name, LanguageCulture = seedData.Metadata.Culture },
                Data = seedData.Value
            });
            // The cast throws if the injected context is not a SmartObjectContext.
            seeder.Seed((SmartObjectContext)_dbContext);

            var attributes = _productAttributeService.GetAllProductAttributes();
            var specAttributes = _specificationAttributeService.GetSpecificationAttributes().ToList();
            // The stored limits include 1 to 24 court transactions per day, at most 10 equipment
            // items and 10 members per company, and booking times in 10-minute steps. The contract
            // period is stored as the string "12".
            _settingService.SaveSetting(new SportCenterSetting
            {
                Enabled = true,
                ProdAttrId_Day = attributes.First(o => o.Alias == "Day").Id,
                ProdAttrId_Start = attributes.First(o => o.Alias == "Start").Id,
                ProdAttrId_End = attributes.First(o => o.Alias == "End").Id,
                ProdAttrId_InvTypeCode = attributes.First(o => o.Alias == "InvTypeCode").Id,
                ProdAttrId_CourtSchedule = attributes.First(o => o.Alias == "CourtSchedule").Id,
                SpecAttrId_City = specAttributes.First(o => o.Name == "City").Id,
                SpecAttrId_Area = specAttributes.First(o => o.Name == "Area").Id,
                SpecAttrId_CourtFloorType = specAttributes.First(o => o.Name == "Floor Type").Id,
                MinCourtTraxPerDay = 1,
                MaxCourtTraxPerDay = 24,
                MaxEquipment = 10,
                MaxMembersPerCompany = 10,
                DurationContractPeriod = "12",
                IntervalBookingTimeInMinutes = 10
            });

            _localizationService.ImportPluginResourcesFromXml(this.PluginDescriptor);
            _permissionService.InstallPermissions(new SportCenterPermissionProvider());

            // Each task is created here and deleted by the matching call in Uninstall.
            _sportCenterService.SendCompanyTraxInvoiceReportTaskInit();
            _sportCenterService.VerifyContractPeriodTaskInit();
            _sportCenterService.ShoppingCartItemsTimeoutTaskInit();

            // The base install runs only after every step above has succeeded. An exception
            // earlier stops it from running.
            base.Install();
        }

        public override void Uninstall()
        {
            // The tasks are removed first, so none runs while the settings and permissions they
            // may use are being deleted.
            _sportCenterService.SendCompanyTraxInvoiceReportTaskDelete();
            _sportCenterService.VerifyContractPeriodTaskDelete();
            _sportCenterService.ShoppingCartItemsTimeoutTaskDelete();

            _permissionService.UninstallPermissions(new SportCenterPermissionProvider());
            _settingService.DeleteSetting<SportCenterSetting>();
            // Both resource name prefixes are deleted, including the plug-in's friendly name.
            _localizationService.DeleteLocaleStringResources("Plugins.Renravia.SportCenter");
            _localizationService.DeleteLocaleStringResources("Plugins.FriendlyName.Renravia.SportCenter");

            base.Uninstall();
        }
    }
}
