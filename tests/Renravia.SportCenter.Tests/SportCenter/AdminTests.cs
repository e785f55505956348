/*
 * Calls the plugin's admin controllers and event handlers as the host does and checks what they
 * save and show. The group, court and company are looked up again on each use, so every read sees
 * what the step before it saved. Tab edits go through Save with the same key the tab reports in
 * its HtmlFieldPrefix. SignIn swaps the current customer, so the same calls can be checked for a
 * member and for a customer without ManageCatalog. Some tests chain steps; for example, the
 * company tabs test saves the sport center before it reads the court and transaction tabs.
 */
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
using Xunit;

namespace Renravia.SportCenter.Tests
{
    /// <summary>
    /// The admin screens as the host calls them: configure, the SPC Option tab, company tabs, admin menu.
    /// </summary>
    public class AdminTests : EngineTestBase
    {
        /// <summary>
        /// Queried from the repository on every access, not cached, and First throws if the seeded
        /// product is missing.
        /// </summary>
        private Product Group => Resolve<IRepository<Product>>().Table.First(o => o.Sku == "Cydatra-Futsal-Group");
        private Product Court => Resolve<IRepository<Product>>().Table.First(o => o.Sku == "Cydatra-Futsal-Field-A");
        private Company Company => Resolve<IRepository<Company>>().Table.First(o => o.SystemName == "CydatraSportCenter");

        /// <summary>
        /// Replaces the work context's current customer with the one that has this username; First
        /// throws if there is none.
        /// </summary>
        private void SignIn(string username) => Resolve<IWorkContext>().CurrentCustomer = Resolve<IRepository<Customer>>().Table.First(o => o.Username == username);

        // SPC Option tab of the sport center, saved twice: its facility, then its courts' facilities and master schedules
        private SportFacility SaveSportCenterTwice()
        {
            // Each round reads the tab again, so the second save starts from the state the first
            // one stored.
            for (int i = 0; i < 2; i++)
            {
                var tab = (PartialViewResult)Resolve<FacilityController>().ProductEditTab_SPCOption(Group.Id, "SPCOption");
                var model = (SportFacilityModel)tab.Model;
                // The prefix names the same key, SCPFACILITY, that Save is given below.
                Assert.Equal("CustomProperties[SCPFACILITY]", tab.ViewData.TemplateInfo.HtmlFieldPrefix);
                model.FacilityTypeId = (int)FacilityType.SportCenterBuilding;
                model.CourtTypeId = (int)CourtType.Futsal;
                // Hours 08:00 to 22:00, which the SPC Option test expects to become 14 hourly
                // master schedules.
                model.Operation_Start = TimeSpan.FromHours(8);
                model.Operation_End = TimeSpan.FromHours(22);
                model.CountryCode = "ID";
                Save("SCPFACILITY", model, Group);
            }
            // Returns the facility that those saves created for the court product.
            return Resolve<ISportFacilityService>().GetFacilityByProductId(Court.Id);
        }

        [Fact]
        public void Configure_saves_the_settings()
        {
            var controller = Resolve<SportCenterController>();
            var model = (SportCenterSettingModel)((ViewResult)controller.Configure()).Model;
            // The Configure view lists product attributes as options whose value is the attribute
            // id; the one set as the day attribute is named "Day".
            Assert.Contains(model.ProductAttributes, o => o.Value == model.ProdAttrId_Day.ToString() && o.Text == "Day");
            Assert.Contains(model.SpecificationAttributes, o => o.Value == model.SpecAttrId_City.ToString());

            model.MaxEquipment = 7;
            // DurationContractPeriod is a string setting, so "6" is given as text.
            model.DurationContractPeriod = "6";
            model.IntervalBookingTimeInMinutes = 30;
            // With an empty form, every value comes from the model.
            controller.Configure(model, new FormCollection());

            // Loaded again from ISettingService so the stored values are read; ProdAttrId_Day was
            // left untouched and must round-trip.
            var setting = Resolve<ISettingService>().LoadSetting<SportCenterSetting>();
            Assert.Equal(new object[] { 7, "6", 30, model.ProdAttrId_Day }, new object[] { setting.MaxEquipment, setting.DurationContractPeriod, setting.IntervalBookingTimeInMinutes, setting.ProdAttrId_Day });
        }

        [Fact]
        public void SpcOption_save_creates_the_facility_then_the_courts_with_hourly_master_schedules()
        {
            var court = SaveSportCenterTwice();
            var center = Resolve<ISportFacilityService>().GetFacilityByProductId(Group.Id);

            var tab = (SportFacilityModel)((PartialViewResult)Resolve<FacilityController>().ProductEditTab_SPCOption(Group.Id, "SPCOption")).Model;
            // The center keeps the building type and the company; its country is read back as the
            // selected option of the tab's country list.
            Assert.Equal(new object[] { FacilityType.SportCenterBuilding, Company.Id, "ID" }, new object[] { center.FacilityType, center.CompanyId, tab.AvailableCountries.Single(o => o.Selected).Value });
            // The court facility gets the Court type plus the center's court type, opening time
            // and company.
            Assert.Equal(new object[] { FacilityType.Court, CourtType.Futsal, TimeSpan.FromHours(8), Company.Id }, new object[] { court.FacilityType, court.CourtType, court.Operation_Start, court.CompanyId });
            var items = Resolve<ICourtInvTypeService>().GetInvTypeByProductId(Court.Id).Items.OrderBy(o => o.OrderIndex).ToList();
            // Worked: 08:00 to 22:00 gives 22 − 8 = 14 hourly items.
            Assert.Equal(14, items.Count);
            // The last item runs from 21:00 to 21:59, one minute short of the hour, and its price
            // is the court product's price.
            Assert.Equal(new object[] { TimeSpan.FromHours(21), new TimeSpan(21, 59, 0), Court.Price }, new object[] { items.Last().Start, items.Last().End, items.Last().Price });
        }

        [Fact]
        public void Company_settings_saved_through_ModelBoundEvent()
        {
            var controller = Resolve<SportCenterController>();
            var tab = (PartialViewResult)controller.CompanyEditTab(Company.Id, "SPC_Setting");
            var model = (SportCompanyModel)tab.Model;
            Assert.Equal("CustomProperties[SPCCOMPANY]", tab.ViewData.TemplateInfo.HtmlFieldPrefix);
            // With no sport company saved yet, the model has Id 0, the company's name, a
            // MaxEquipment of 10 and three contract status choices.
            Assert.Equal(new object[] { 0, "PT. Cydatra Sport Center", 10, 3 }, new object[] { model.Id, model.Name, model.MaxEquipment, model.ContractStatusTypeList.Count() });

            model.ContractStatusId = (int)ContractStatusType.Active;
            Save("SPCCOMPANY", model, Company);

            model = (SportCompanyModel)((PartialViewResult)controller.CompanyEditTab(Company.Id, "SPC_Setting")).Model;
            // Reading the tab a second time finds the saved record.
            Assert.NotEqual(0, model.Id);
            Assert.Equal(ContractStatusType.Active, model.ContractStatus);
            model.MaxEquipment = 4;
            // This second save has a nonzero Id; the Single below shows it updated the record
            // rather than inserting another.
            Save("SPCCOMPANY", model, Company);

            var spc = Resolve<ISportCompanyService>().GetSportCompanies().Single(o => o.CompanyId == Company.Id);
            Assert.Equal(new object[] { 4, ContractStatusType.Active }, new object[] { spc.MaxEquipment, spc.ContractStatus });

            // the paged list leaves test companies out unless they are asked for
            Resolve<ISportCompanyService>().InsertSportCompany(new SportCompany { CompanyId = Company.Id, IsTest = true });
            // GetSportCompanies(0, 10) leaves out the test record and returns only spc; passing
            // true includes it, which gives 2.
            Assert.Equal(new[] { spc }, Resolve<ISportCompanyService>().GetSportCompanies(0, 10));
            Assert.Equal(2, Resolve<ISportCompanyService>().GetSportCompanies(0, 10, true).Count);
        }

        [Fact]
        public void Company_tabs_for_an_admin_and_fewer_for_a_member_with_courts_check_in_and_transactions()
        {
            // Publishes the tab strip event for the company editor, as the host does, and returns
            // the target of each tab the handlers add; every tab must route to CompanyEditTab.
            Func<string[]> tabs = () =>
            {
                var strip = new TabStripCreated("company-edit", new EditModel { Id = Company.Id });
                Resolve<IEventPublisher>().Publish(strip);
                Assert.All(strip.ItemFactory.Items, o => Assert.Equal("CompanyEditTab", o.RouteValues["action"]));
                return strip.ItemFactory.Items.Select(o => (string)o.RouteValues["target"]).ToArray();
            };
            // The default customer sees all four tabs; after SignIn, the member sees only courts
            // and check-in.
            Assert.Equal(new[] { "SPC_Setting", "SPC_Courts", "SPC_CheckIn", "SCP_Court_Transactions" }, tabs());
            SignIn("dewi.pratama@mail-one.example");
            Assert.Equal(new[] { "SPC_Courts", "SPC_CheckIn" }, tabs());

            // The courts tab has rows only once the sport center has been saved.
            SaveSportCenterTwice();
            var transactions = Resolve<ICourtTransactionService>();
            // Two transactions of the company, on different days and with different statuses, plus
            // one of another company and product.
            transactions.InsertCourtTransaction(new CourtTransaction { CompanyId = Company.Id, ProductId = Court.Id, DayProductVariantValue = DateTime.Today, TransactionStatus = CourtTransactionStatus.Processing });
            transactions.InsertCourtTransaction(new CourtTransaction { CompanyId = Company.Id, ProductId = Court.Id, DayProductVariantValue = DateTime.Today.AddDays(-1), TransactionStatus = CourtTransactionStatus.Complete });
            transactions.InsertCourtTransaction(new CourtTransaction { CompanyId = Company.Id + 1, ProductId = 999, DayProductVariantValue = DateTime.Today });

            var controller = Resolve<SportCenterController>();
            var courts = (System.Collections.Generic.List<SportCompanyModel.SportFacilityModel>)((PartialViewResult)controller.CompanyEditTab(Company.Id, "SPC_Courts")).Model;
            // Both the center and its court are listed, each as name, facility type and court type
            // joined by colons.
            Assert.Equal(new[] { "Cydatra Futsal Group:SportCenterBuilding:Futsal", "Cydatra Futsal Field A:Court:Futsal" },
                courts.Select(o => o.FacilityName + ":" + o.FacilityTypeString + ":" + o.CourtType));
            Func<string, int> count = target => ((System.Collections.Generic.List<CourtTransaction>)((PartialViewResult)controller.CompanyEditTab(Company.Id, target)).Model).Count;
            // Check-in lists one of the company's two transactions and the transactions tab lists
            // both; the other company's transaction shows in neither.
            Assert.Equal(1, count("SPC_CheckIn"));
            Assert.Equal(2, count("SCP_Court_Transactions"));
        }

        [Fact]
        public void A_tab_is_refused_to_a_customer_without_ManageCatalog()
        {
            SignIn("dewi.pratama@mail-two.example");
            // Without ManageCatalog, the tab answers with a plain content error instead of a view.
            Assert.Equal("Error while loading template: Access denied.", ((ContentResult)Resolve<SportCenterController>().CompanyEditTab(Company.Id, "SPC_Setting")).Content);
        }

        [Fact]
        public void Admin_menu_for_a_SportCenterAdmin_and_for_an_admin()
        {
            // Built with the engine's type finder; for the default customer, the plugin's entry
            // comes last and leads to its configure page.
            var menu = AdminMenuProvider.BuildAdminMenu(Engine.TypeFinder);
            Assert.Equal("ConfigurePlugin", menu.Children.Last().Value.ActionName);
            Assert.Equal("Renravia.SportCenter", menu.Children.Last().Value.RouteValues["systemName"]);
            Assert.True(menu.Children.First(o => o.Value.Id == "catalog").Value.Visible);

            SignIn("dewi.pratama@mail-one.example");
            menu = AdminMenuProvider.BuildAdminMenu(Engine.TypeFinder);
            // For the member, the last entry is My Company, which edits the member's company by
            // its id.
            var myCompany = menu.Children.Last().Value;
            Assert.Equal(new object[] { "Plugins.FriendlyName.Renravia.SportCenter.MyCompany", "Edit", "Company", Company.Id }, new object[] { myCompany.ResKey, myCompany.ActionName, myCompany.ControllerName, myCompany.RouteValues["id"] });
            Assert.Equal("My Company", Resolve<ILocalizationService>().GetResource(myCompany.ResKey));
            // Of the top entries that have an id, only sales and users stay visible, and under
            // sales only orders, bestsellers and flopsellers do.
            Assert.Equal(new[] { "sales", "users" }, menu.Children.Where(o => o.Value.Visible && o.Value.Id != null).Select(o => o.Value.Id));
            Assert.Equal(new[] { "orders", "bestsellers", "flopsellers" }, menu.Children.First(o => o.Value.Id == "sales").Children.Where(o => o.Value.Visible).Select(o => o.Value.Id));
        }
    }
}
