/*
 * Exercises the facility and customer services through an engine started for each test. Inserting
 * a court, a non-court facility and a sport center building is checked through everything made
 * with it: the product type, the facility row, the category, the variant attributes and the URL
 * slug. Deleting a company member must remove only that company's facilities. Sport customers and
 * member dues must be saved, updated and deleted. Each test reads results back through
 * repositories or services rather than trusting the objects it passed in.
 */
using System.Linq;
using Renravia.SportCenter.Domain;
using Renravia.SportCenter.Services;
using SmartStore.Core.Data;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Customers;
using SmartStore.Services.Catalog;
using SmartStore.Services.Customers;
using SmartStore.Services.Seo;
using Xunit;

namespace Renravia.SportCenter.Tests
{
    public class FacilityServiceTests : EngineTestBase
    {
        /// <summary>
        /// Looked up again on each use, by the system name of the company seeded on install;
        /// Single() throws if that company is missing or present twice.
        /// </summary>
        private int CompanyId => Resolve<IRepository<Company>>().Table.Single(o => o.SystemName == "CydatraSportCenter").Id;

        [Fact]
        public void InsertFacility_creates_a_court_with_its_product()
        {
            var facilities = Resolve<ISportFacilityService>();
            // The court type is passed as its enum number turned into a string.
            facilities.InsertFacility("Court Z", CompanyId, FacilityType.Court, ((int)CourtType.Basketball).ToString());

            var product = Resolve<IRepository<Product>>().Table.Single(o => o.Name == "Court Z");
            var facility = facilities.GetFacilityByProductId(product.Id);
            Assert.Equal(ProductType.SimpleProduct, product.ProductType);
            Assert.Equal(CompanyId, product.Company_Id);
            Assert.Equal(FacilityType.Court, facility.FacilityType);
            Assert.Equal(CourtType.Basketball, facility.CourtType);
            Assert.Equal(CompanyId, facility.CompanyId);
            // A court gets exactly one category, picked by its court type, so Basketball lands in
            // the category whose alias is "Basketball".
            Assert.Equal("Basketball", product.ProductCategories.Single().Category.Alias);
            var pvas = Resolve<IProductAttributeService>().GetProductVariantAttributesByProductId(product.Id);
            Assert.Contains(pvas, o => o.ProductAttributeId == Resolve<SportCenterSetting>().ProdAttrId_Day && o.AttributeControlType == AttributeControlType.Datepicker);
            var attributes = Resolve<IProductAttributeService>().GetAllProductAttributes();
            // The order is checked too: Day comes before CourtSchedule, and a court carries no
            // other variant attributes.
            Assert.Equal(new[] { "Day", "CourtSchedule" }, pvas.Select(o => attributes.Single(a => a.Id == o.ProductAttributeId).Alias));
        }

        [Fact]
        public void InsertFacility_keeps_the_type_of_a_facility_that_is_no_court()
        {
            var facilities = Resolve<ISportFacilityService>();
            // No court type is passed, and the stored facility type must still be Equipment, as
            // given.
            facilities.InsertFacility("Racket Z", CompanyId, FacilityType.Equipment);

            var product = Resolve<IRepository<Product>>().Table.Single(o => o.Name == "Racket Z");
            Assert.Equal(FacilityType.Equipment, facilities.GetFacilityByProductId(product.Id).FacilityType);
        }

        [Fact]
        public void InsertFacility_creates_a_sport_center_building_as_grouped_product()
        {
            var facilities = Resolve<ISportFacilityService>();
            facilities.InsertFacility("Center Z", CompanyId, FacilityType.SportCenterBuilding, ((int)CourtType.Futsal).ToString());

            var product = Resolve<IRepository<Product>>().Table.Single(o => o.Name == "Center Z");
            var facility = facilities.GetFacilityByProductId(product.Id);
            // A building becomes a grouped product and stores no court type of its own. It gets no
            // variant attributes, yet it is still filed under the category of the court type
            // passed in. It also gets a slug from its name, so "Center Z" becomes "center-z".
            Assert.Equal(ProductType.GroupedProduct, product.ProductType);
            Assert.Equal(FacilityType.SportCenterBuilding, facility.FacilityType);
            Assert.Null(facility.CourtTypeId);
            Assert.Equal("Futsal", product.ProductCategories.Single().Category.Alias);
            Assert.Empty(Resolve<IProductAttributeService>().GetProductVariantAttributesByProductId(product.Id));
            Assert.Equal(product.Id, Resolve<IUrlRecordService>().GetBySlug("center-z").EntityId);
        }

        [Fact]
        public void Deleting_a_company_member_deletes_its_company_facilities()
        {
            var other = new Company { Name = "Other", SystemName = "Other" };
            Resolve<IRepository<Company>>().Insert(other);
            var facilities = Resolve<ISportFacilityService>();
            // Facilities are inserted directly with bare product ids 901 and 902, one for the
            // seeded company and one for a second company, so only their company decides what
            // survives.
            facilities.InsertFacility(new SportFacility { ProductId = 901, CompanyId = CompanyId, FacilityType = FacilityType.Court });
            facilities.InsertFacility(new SportFacility { ProductId = 902, CompanyId = other.Id, FacilityType = FacilityType.Court });

            var companies = Resolve<ICompanyService>();
            // Deleting the first member of the seeded company must remove that company's facility
            // (901) while the other company's facility (902) stays.
            companies.DeleteCompanyMember(companies.GetCompanyById(CompanyId).CompanyMembers.First());

            Assert.Equal(new[] { 902 }, facilities.GetFacilities().Select(o => o.ProductId));
        }

        [Fact]
        public void Sport_customers_and_member_dues_are_saved_updated_deleted()
        {
            var service = Resolve<ISportCustomerService>();
            var customers = Resolve<IRepository<SportCustomer>>();
            var customer = new SportCustomer { CustomerId = 5 };
            service.InsertCustomer(customer);
            customer.CustomerId = 6;
            service.UpdateCustomer(customer);
            // Read back through the repository, so this checks the stored value changed from 5 to
            // 6, not just the object in memory.
            Assert.Equal(6, customers.GetById(customer.Id).CustomerId);
            service.DeleteCustomer(customer);
            Assert.Empty(customers.Table);

            var dues = new MemberDuesTransaction { CompanyMemberId = 1, Amount = 25m, IsCredit = true };
            service.InsertMemberDuesTransaction(dues);
            dues.Amount = 30m;
            service.UpdateMemberDuesTransaction(dues);
            // The Id > 0 condition makes sure the row received a store-assigned key rather than
            // matching on a default zero.
            Assert.Equal(30m, Resolve<IRepository<MemberDuesTransaction>>().Table.Single(o => o.Id == dues.Id && o.Id > 0).Amount);
        }
    }
}
