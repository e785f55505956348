using System.Linq;
using Renravia.SportCenter.Services;
using SmartStore.Core.Data;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Services.Catalog;
using SmartStore.Services.Configuration;
using SmartStore.Services.Tasks;
using Xunit;

namespace Renravia.SportCenter.Tests
{
    public class InstallTests : EngineTestBase
    {
        [Fact]
        public void Install_points_settings_at_seeded_attributes()
        {
            var setting = Resolve<ISettingService>().LoadSetting<SportCenterSetting>();
            var attributes = Resolve<IProductAttributeService>().GetAllProductAttributes();

            Assert.True(setting.Enabled);
            Assert.Equal("Day", attributes.Single(o => o.Id == setting.ProdAttrId_Day).Alias);
            Assert.Equal("InvTypeCode", attributes.Single(o => o.Id == setting.ProdAttrId_InvTypeCode).Alias);
            Assert.Equal(3, Resolve<IScheduleTaskService>().GetAllTasks().Count(o => o.Type.StartsWith("Renravia.SportCenter.Tasks.")));
            Assert.Contains(Resolve<IRepository<Product>>().Table, o => o.Sku == "Cydatra-Futsal-Field-A");
        }
    }
}
