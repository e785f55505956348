/*
 * Checks what installing the plug-in leaves when the engine starts over it. The settings must
 * point at the seeded product and specification attributes, three tasks must be scheduled, and the
 * sample products and company must exist. An admin role is granted catalog rights but not plug-in
 * rights. Uninstalling must then clear tasks, settings and locale resources.
 */
using System.Linq;
using Renravia.SportCenter.Services;
using SmartStore.Core.Data;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Configuration;
using SmartStore.Core.Domain.Customers;
using SmartStore.Core.Domain.Localization;
using SmartStore.Services.Catalog;
using SmartStore.Services.Configuration;
using SmartStore.Services.Customers;
using SmartStore.Services.Security;
using SmartStore.Services.Tasks;
using Xunit;

namespace Renravia.SportCenter.Tests
{
    public class InstallTests : EngineTestBase
    {
        /// <summary>
        /// Counts tasks by the namespace prefix of their type name, so tasks that belong to other
        /// plug-ins are ignored.
        /// </summary>
        private int SportCenterTasks => Resolve<IScheduleTaskService>().GetAllTasks().Count(o => o.Type.StartsWith("Renravia.SportCenter.Tasks."));

        [Fact]
        public void Install_points_settings_at_seeded_attributes()
        {
            var setting = Resolve<ISettingService>().LoadSetting<SportCenterSetting>();
            var attributes = Resolve<IProductAttributeService>().GetAllProductAttributes().ToDictionary(o => o.Id, o => o.Alias);
            var specAttributes = Resolve<ISpecificationAttributeService>().GetSpecificationAttributes().ToDictionary(o => o.Id, o => o.Name);

            Assert.True(setting.Enabled);
            // Each attribute id held in the settings is mapped back to its alias. An id that
            // exists nowhere throws KeyNotFoundException, and an id pointing at the wrong
            // attribute shows up as a wrong alias in this ordered list.
            Assert.Equal(new[] { "Day", "Start", "End", "InvTypeCode", "CourtSchedule" },
                new[] { setting.ProdAttrId_Day, setting.ProdAttrId_Start, setting.ProdAttrId_End, setting.ProdAttrId_InvTypeCode, setting.ProdAttrId_CourtSchedule }.Select(o => attributes[o]));
            Assert.Equal(new[] { "City", "Area", "Floor Type" },
                new[] { setting.SpecAttrId_City, setting.SpecAttrId_Area, setting.SpecAttrId_CourtFloorType }.Select(o => specAttributes[o]));
            Assert.Equal(3, SportCenterTasks);
            var products = Resolve<IRepository<Product>>().Table.ToList();
            Assert.Contains(products, o => o.Sku == "Cydatra-Futsal-Field-A");
            // The group product must be a grouped product, because the court tests save building
            // facility options on it.
            Assert.Contains(products, o => o.Sku == "Cydatra-Futsal-Group" && o.ProductType == ProductType.GroupedProduct);
            Assert.Contains(Resolve<IRepository<Company>>().Table, o => o.SystemName == "CydatraSportCenter");
        }

        [Fact]
        public void Install_grants_sport_center_admin_its_permissions()
        {
            // The seeded admin account must hold the SportCenterAdmin role, be allowed
            // ManageCatalog and be denied ManagePlugins.
            var admin = Resolve<ICustomerService>().GetCustomerByUsername("dewi.pratama@mail-one.example");
            var permissions = Resolve<IPermissionService>();

            Assert.Contains(admin.CustomerRoles, o => o.SystemName == "SportCenterAdmin");
            Assert.True(permissions.Authorize("ManageCatalog", admin));
            Assert.False(permissions.Authorize("ManagePlugins", admin));
        }

        [Fact]
        public void Uninstall_removes_tasks_settings_and_resources()
        {
            var resources = Resolve<IRepository<LocaleStringResource>>();
            // Resources are inserted under both key prefixes that uninstall must clear, so the
            // last assertion fails if either prefix is left behind.
            resources.Insert(new LocaleStringResource { ResourceName = "Plugins.FriendlyName.Renravia.SportCenter", ResourceValue = "Sport Center" });
            resources.Insert(new LocaleStringResource { ResourceName = "Plugins.Renravia.SportCenter.Fields.Enabled", ResourceValue = "Enabled" });

            // Uninstall runs on the installed state, so the task count drops from the three
            // checked above to zero.
            Resolve<Plugin>().Uninstall();

            Assert.Equal(0, SportCenterTasks);
            Assert.DoesNotContain(Resolve<IRepository<Setting>>().Table, o => o.Name.StartsWith("SportCenterSetting."));
            Assert.DoesNotContain(resources.Table, o => o.ResourceName.StartsWith("Plugins.Renravia.SportCenter") || o.ResourceName.StartsWith("Plugins.FriendlyName.Renravia.SportCenter"));
        }
    }
}
