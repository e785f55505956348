using System;
using System.Linq;
using System.Web.Mvc;
using Renravia.SportCenter.Controllers;
using Renravia.SportCenter.Domain;
using Renravia.SportCenter.Models;
using Renravia.SportCenter.Services;
using SmartStore.Core;
using SmartStore.Core.Data;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Common;
using SmartStore.Core.Domain.Customers;
using SmartStore.Core.Events;
using SmartStore.Services.Catalog;
using SmartStore.Services.Configuration;
using SmartStore.Services.Localization;
using SmartStore.Web.Framework.Events;
using SmartStore.Web.Framework.Mvc;
using SmartStore.Web.Framework.UI;
using Telerik.Web.Mvc;
using Xunit;

namespace Renravia.SportCenter.Tests
{
    /// <summary>
    /// The admin screens as the host calls them: configure, product tabs and their grids, company tabs, admin menu.
    /// </summary>
    public class AdminTests : EngineTestBase
    {
        class EditModel : TabbableModel
        {
        }

        Product Group => Resolve<IRepository<Product>>().Table.First(o => o.Sku == "Cydatra-Futsal-Group");
        Product Court => Resolve<IRepository<Product>>().Table.First(o => o.Sku == "Cydatra-Futsal-Field-A");
        Company Company => Resolve<IRepository<Company>>().Table.First(o => o.SystemName == "CydatraSportCenter");

        void SignIn(string username) => Resolve<IWorkContext>().CurrentCustomer = Resolve<IRepository<Customer>>().Table.First(o => o.Username == username);

        void Save(string key, object model, object entity)
        {
            var bound = new EditModel();
            bound.CustomProperties[key] = model;
            Resolve<IEventPublisher>().Publish(new ModelBoundEvent(bound, entity, new FormCollection()));
        }

        // SPC Option tab of the sport center, saved twice: its facility, then its courts' facilities and master schedules
        SportFacility SaveSportCenterTwice()
        {
            for (int i = 0; i < 2; i++)
            {
                var tab = (PartialViewResult)Resolve<FacilityController>().ProductEditTab_SPCOption(Group.Id, "SPCOption");
                var model = (SportFacilityModel)tab.Model;
                Assert.Equal("CustomProperties[SCPFACILITY]", tab.ViewData.TemplateInfo.HtmlFieldPrefix);
                model.FacilityTypeId = (int)FacilityType.SportCenterBuilding;
                model.CourtTypeId = (int)CourtType.Futsal;
                model.Operation_Start = TimeSpan.FromHours(8);
                model.Operation_End = TimeSpan.FromHours(22);
                model.CountryCode = "ID";
                Save("SCPFACILITY", model, Group);
            }
            return Resolve<ISportFacilityService>().GetFacilityByProductId(Court.Id);
        }

        static T Grid<T>(ActionResult result) => ((GridModel<T>)((JsonResult)result).Data).Data.Cast<T>().First();
        static T[] GridRows<T>(ActionResult result) => ((GridModel<T>)((JsonResult)result).Data).Data.Cast<T>().ToArray();

        [Fact]
        public void Configure_saves_the_settings()
        {
            var controller = Resolve<SportCenterController>();
            var model = (SportCenterSettingModel)((ViewResult)controller.Configure()).Model;
            Assert.Contains(model.ProductAttributes, o => o.Value == model.ProdAttrId_Day.ToString() && o.Text == "Day");
            Assert.Contains(model.SpecificationAttributes, o => o.Value == model.SpecAttrId_City.ToString());

            model.MaxEquipment = 7;
            model.DurationContractPeriod = "6";
            model.IntervalBookingTimeInMinutes = 30;
            controller.Configure(model, new FormCollection());

            var setting = Resolve<ISettingService>().LoadSetting<SportCenterSetting>();
            Assert.Equal(new object[] { 7, "6", 30, model.ProdAttrId_Day }, new object[] { setting.MaxEquipment, setting.DurationContractPeriod, setting.IntervalBookingTimeInMinutes, setting.ProdAttrId_Day });
        }

        [Fact]
        public void SpcOption_save_creates_the_facility_then_the_courts_with_hourly_master_schedules()
        {
            var court = SaveSportCenterTwice();
            var center = Resolve<ISportFacilityService>().GetFacilityByProductId(Group.Id);

            Assert.Equal(FacilityType.SportCenterBuilding, center.FacilityType);
            Assert.Equal("ID", center.CountryCode);
            Assert.Equal(new object[] { FacilityType.Court, CourtType.Futsal, TimeSpan.FromHours(8) }, new object[] { court.FacilityType, court.CourtType, court.Operation_Start });
            var items = Resolve<ICourtInvTypeService>().GetInvTypeByProductId(Court.Id).Items.OrderBy(o => o.OrderIndex).ToList();
            Assert.Equal(14, items.Count);
            Assert.Equal(new object[] { TimeSpan.FromHours(21), new TimeSpan(21, 59, 0), Court.Price }, new object[] { items.Last().Start, items.Last().End, items.Last().Price });
        }

        [Fact]
        public void Master_schedules_insert_update_delete()
        {
            var facility = SaveSportCenterTwice();
            var controller = Resolve<FacilityController>();
            var command = new GridCommand();

            var rows = GridRows<SportFacilityModel.CourtInvTypeItemModel>(controller.MasterScheduleInsert(command,
                new SportFacilityModel.CourtInvTypeItemModel { StartText = "22:00", EndText = "22:59", Price = 90000, OrderIndex = 14, AvailStatus = "Available" }, Court.Id, facility.Id));
            var added = rows.Last();
            Assert.Equal(new object[] { 15, "22:00", 90000m }, new object[] { rows.Length, added.StartText, added.Price });

            added.Price = 80000;
            added.AvailStatus = "CloseSale";
            added = GridRows<SportFacilityModel.CourtInvTypeItemModel>(controller.MasterScheduleUpdate(command, added, Court.Id, facility.Id)).Last();
            Assert.Equal(new object[] { 80000m, "CloseSale" }, new object[] { added.Price, added.AvailStatus });

            rows = GridRows<SportFacilityModel.CourtInvTypeItemModel>(controller.MasterScheduleDelete(command, added, Court.Id, facility.Id));
            Assert.Equal(14, rows.Length);
            Assert.DoesNotContain(rows, o => o.Id == added.Id);
        }

        [Fact]
        public void Rate_grid_shows_the_coming_7_days_and_a_row_update_saves_its_slots()
        {
            var facility = SaveSportCenterTwice();
            var controller = Resolve<FacilityController>();
            var tab = (SportFacilityModel)((PartialViewResult)controller.ProductEditTab_SPCRates(Court.Id, "SPCRates")).Model;
            Assert.Equal(15, tab.AvailSchedules.Count);

            var start = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            var rows = GridRows<CourtScheduleRateModel>(controller.ScheduleRateList(new GridCommand(), Court.Id, facility.Id, start));
            var row = rows.First();
            Assert.Equal(14, rows.Length);
            Assert.True(row.D1_CanUpdate && row.D7_CanUpdate);
            Assert.Equal(DateTime.Parse(row.D1_Day).AddDays(6), DateTime.Parse(row.D7_Day));
            Assert.Equal(new object[] { Court.Price, 0 }, new object[] { row.D1_Price, row.D1_Schedule_Id });

            row.D1_Price = 175000;
            row.D1_Status = AvailStatus.CloseSale;
            row = Grid<CourtScheduleRateModel>(controller.ScheduleRateUpdate(new GridCommand(), row, Court.Id, facility.Id, start));

            var schedule = Resolve<ICourtScheduleService>().GetSchedule(row.D1_Schedule_Id);
            Assert.Equal(new object[] { 175000m, AvailStatus.CloseSale, 175000m }, new object[] { row.D1_Price, row.D1_Status, schedule.Price });
            Assert.NotEqual(0, row.D7_Rate_Id);
            Assert.NotNull(schedule.ProductVariantCombinationId);
        }

        [Fact]
        public void Bulk_update_saves_slots_and_rates_with_their_attribute_combinations()
        {
            var facility = SaveSportCenterTwice();
            var day = DateTime.Today.AddDays(2);
            var form = new FormCollection
            {
                { "BulkStart", day.ToString("yyyy-MM-dd") }, { "BulkEnd", day.AddDays(1).ToString("yyyy-MM-dd") },
                { "BulkSchRate", "120000" }, { "BulkAvailStatus", ((int)AvailStatus.NotAvailable).ToString() },
                { "BulkInvTypeItemId", "0" }, { "ProductId", Court.Id.ToString() }, { "SpcFacilityId", facility.Id.ToString() }
            };
            Resolve<FacilityController>().BulkUpdateSchedule(new BulkUpdateScheduleModel(), form);

            var schedules = Resolve<ICourtScheduleService>().GetAllSchedules().Where(o => o.ProductId == Court.Id).ToList();
            var rates = Resolve<ICourtScheduleService>().GetAllScheduleRates().Where(o => o.ProductId == Court.Id).ToList();
            Assert.Equal(28, schedules.Count);
            Assert.Equal(28, rates.Count);
            Assert.All(schedules, o => Assert.Equal(AvailStatus.NotAvailable, o.AvailStatus));
            Assert.All(rates, o => Assert.Equal(120000m, o.Price));

            var attributes = Resolve<IProductAttributeService>();
            var setting = Resolve<SportCenterSetting>();
            var codeAttribute = attributes.GetProductVariantAttributesByProductId(Court.Id).First(o => o.ProductAttributeId == setting.ProdAttrId_InvTypeCode);
            Assert.All(schedules, o =>
            {
                var combination = attributes.GetProductVariantAttributeCombinationById(o.ProductVariantCombinationId.Value);
                var rate = rates.First(r => r.InvTypeItem_Id == o.InvTypeItem_Id && r.DayProductVariantValue == o.DayProductVariantValue);
                Assert.Equal(120000m, combination.Price);
                Assert.Equal(string.Format("{0}:{1}:{2}", o.InvTypeItem_Id, o.Id, rate.Id), Resolve<IProductAttributeParser>().ParseValues(combination.AttributesXml, codeAttribute.Id).Single());
            });
        }

        [Fact]
        public void Company_settings_saved_through_ModelBoundEvent()
        {
            var controller = Resolve<SportCenterController>();
            var tab = (PartialViewResult)controller.CompanyEditTab(Company.Id, "SPC_Setting");
            var model = (SportCompanyModel)tab.Model;
            Assert.Equal("CustomProperties[SPCCOMPANY]", tab.ViewData.TemplateInfo.HtmlFieldPrefix);
            Assert.Equal(new object[] { 0, "PT. Cydatra Sport Center", 10, 3 }, new object[] { model.Id, model.Name, model.MaxEquipment, model.ContractStatusTypeList.Count() });

            model.ContractStatusId = (int)ContractStatusType.Active;
            model.FeeAmountPerCourtTransaction = 5000;
            Save("SPCCOMPANY", model, Company);

            model = (SportCompanyModel)((PartialViewResult)controller.CompanyEditTab(Company.Id, "SPC_Setting")).Model;
            Assert.NotEqual(0, model.Id);
            Assert.Equal(ContractStatusType.Active, model.ContractStatus);
            model.MaxEquipment = 4;
            Save("SPCCOMPANY", model, Company);

            var spc = Resolve<ISportCompanyService>().GetSportCompanies().Single(o => o.CompanyId == Company.Id);
            Assert.Equal(new object[] { 4, ContractStatusType.Active }, new object[] { spc.MaxEquipment, spc.ContractStatus });
        }

        [Fact]
        public void Company_tabs_for_an_admin_and_fewer_for_a_member_with_courts_check_in_and_transactions()
        {
            Func<string[]> tabs = () =>
            {
                var strip = new TabStripCreated("company-edit", new EditModel { Id = Company.Id });
                Resolve<IEventPublisher>().Publish(strip);
                Assert.All(strip.ItemFactory.Items, o => Assert.Equal("CompanyEditTab", o.RouteValues["action"]));
                return strip.ItemFactory.Items.Select(o => (string)o.RouteValues["target"]).ToArray();
            };
            Assert.Equal(new[] { "SPC_Setting", "SPC_Courts", "SPC_CheckIn", "SCP_Court_Transactions" }, tabs());
            SignIn("dewi.pratama@mail-one.example");
            Assert.Equal(new[] { "SPC_Courts", "SPC_CheckIn" }, tabs());

            SaveSportCenterTwice();
            var transactions = Resolve<ICourtTransactionService>();
            transactions.InsertCourtTransaction(new CourtTransaction { CompanyId = Company.Id, ProductId = Court.Id, DayProductVariantValue = DateTime.Today, TransactionStatus = CourtTransactionStatus.Processing });
            transactions.InsertCourtTransaction(new CourtTransaction { CompanyId = Company.Id, ProductId = Court.Id, DayProductVariantValue = DateTime.Today.AddDays(-1), TransactionStatus = CourtTransactionStatus.Complete });
            transactions.InsertCourtTransaction(new CourtTransaction { CompanyId = Company.Id + 1, ProductId = 999, DayProductVariantValue = DateTime.Today });

            var controller = Resolve<SportCenterController>();
            var courts = (System.Collections.Generic.List<SportCompanyModel.SportFacilityModel>)((PartialViewResult)controller.CompanyEditTab(Company.Id, "SPC_Courts")).Model;
            Assert.Equal(new[] { "Cydatra Futsal Group:SportCenterBuilding:Futsal", "Cydatra Futsal Field A:Court:Futsal" },
                courts.Select(o => o.FacilityName + ":" + o.FacilityTypeString + ":" + o.CourtType));
            Func<string, int> count = target => ((System.Collections.Generic.List<CourtTransaction>)((PartialViewResult)controller.CompanyEditTab(Company.Id, target)).Model).Count;
            Assert.Equal(1, count("SPC_CheckIn"));
            Assert.Equal(2, count("SCP_Court_Transactions"));
        }

        [Fact]
        public void A_tab_is_refused_to_a_customer_without_ManageCatalog()
        {
            SignIn("dewi.pratama@mail-two.example");
            Assert.Equal("Error while loading template: Access denied.", ((ContentResult)Resolve<SportCenterController>().CompanyEditTab(Company.Id, "SPC_Setting")).Content);
        }

        [Fact]
        public void Admin_menu_for_a_SportCenterAdmin_and_for_an_admin()
        {
            var menu = AdminMenuProvider.BuildAdminMenu(Engine.TypeFinder);
            Assert.Equal("ConfigurePlugin", menu.Children.Last().Value.ActionName);
            Assert.Equal("Renravia.SportCenter", menu.Children.Last().Value.RouteValues["systemName"]);
            Assert.True(menu.Children.First(o => o.Value.Id == "catalog").Value.Visible);

            SignIn("dewi.pratama@mail-one.example");
            menu = AdminMenuProvider.BuildAdminMenu(Engine.TypeFinder);
            var myCompany = menu.Children.Last().Value;
            Assert.Equal(new object[] { "Plugins.FriendlyName.Renravia.SportCenter.MyCompany", "Edit", "Company", Company.Id }, new object[] { myCompany.ResKey, myCompany.ActionName, myCompany.ControllerName, myCompany.RouteValues["id"] });
            Assert.Equal("My Company", Resolve<ILocalizationService>().GetResource(myCompany.ResKey));
            Assert.Equal(new[] { "sales", "users" }, menu.Children.Where(o => o.Value.Visible && o.Value.Id != null).Select(o => o.Value.Id));
            Assert.Equal(new[] { "orders", "bestsellers", "flopsellers" }, menu.Children.First(o => o.Value.Id == "sales").Children.Where(o => o.Value.Visible).Select(o => o.Value.Id));
        }
    }
}
