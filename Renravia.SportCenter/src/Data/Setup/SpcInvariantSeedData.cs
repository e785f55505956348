/*
 * Builds seed entities for a sport-center store on the SmartStore data context: companies,
 * customers and addresses, specification and product attributes, a manufacturer, court-type
 * categories, court products and their variant attributes. Initialize must run first, because
 * every builder reads the shared context field. Most builders only create objects and return them
 * for the caller to save. Later builders look up earlier rows by name, alias, username or SKU, so
 * attributes, categories, the manufacturer, the company and the customers must be stored before
 * Products runs, and products and product attributes before ProductVariantAttributes.
 * AssignGroupedProducts is the one step that writes, linking saved field products to their group.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using SmartStore;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Common;
using SmartStore.Core.Domain.Customers;
using SmartStore.Core.Domain.Directory;
using SmartStore.Core.Domain.Media;
using SmartStore.Data;
using SmartStore.Utilities;

using Renravia.SportCenter.Domain;
using CommonHelper = SmartStore.Utilities.CommonHelper;

namespace Renravia.SportCenter.Data.Setup
{
	/// <summary>
	/// Builders that check for existing rows (specification attributes, categories, product
	/// attributes, products, variant attributes) skip or reuse what is already stored, so they can
	/// be re-run. Companies, Manufacturers and the customer and address builders return new objects
	/// on every call.
	/// </summary>
	public class SpcInvariantSeedData
	{
		/// <summary>
		/// Shared by every builder and null until Initialize is called, so any builder used before
		/// that throws on its first query.
		/// </summary>
		private SmartObjectContext _ctx;
		private string _sampleImagesPath;
		private string _sampleDownloadsPath;

		/// <summary>
		/// Stores the context and resolves the sample content folder to a physical path for both
		/// path fields. Call it once before any builder.
		/// </summary>
		public void Initialize(SmartObjectContext context)
		{
			_ctx = context;
			_sampleImagesPath = CommonHelper.MapPath("~/content/samples/", true);
			_sampleDownloadsPath = CommonHelper.MapPath("~/content/samples/", true);
		}

		protected SmartObjectContext DbContext
		{
			get { return _ctx; }
		}

		protected string SampleImagesPath
		{
			get { return _sampleImagesPath; }
		}

		protected string SampleDownloadsPath
		{
			get { return _sampleDownloadsPath; }
		}

		/// <summary>
		/// Creates the Picture through the context's set rather than with new, so Entity Framework
		/// can return a proxy when proxy creation is enabled. The picture is not added to the set
		/// or saved here.
		/// </summary>
		protected Picture CreatePicture(byte[] pictureBinary, string mimeType, string seoFilename)
		{
			// A null MIME type becomes an empty string before truncation, so the stored value is
			// never null and is at most 20 characters long. The SEO filename is cut to 100
			// characters.
			mimeType = mimeType.EmptyNull();
			mimeType = mimeType.Truncate(20);
			seoFilename = seoFilename.Truncate(100);

			var picture = _ctx.Set<Picture>().Create();
			picture.PictureBinary = pictureBinary;
			picture.MimeType = mimeType;
			picture.SeoFilename = seoFilename;

			return picture;
		}

		/// <summary>
		/// Delegates slug creation to the SmartStore SEO helper with fixed flag arguments.
		/// </summary>
		protected string GetSeName(string name)
		{
			return SeoHelper.GetSeName(name, true, false);
		}

		/// <summary>
		/// Takes the currency name and ISO code from the locale's region. For example, "en-US"
		/// yields code "USD". The rate defaults to 1.0, and both timestamps are set to the current
		/// UTC time.
		/// </summary>
		protected Currency CreateCurrency(string locale, decimal rate = 1.0M, string formatting = "", bool published = false, int order = 1)
		{
			try
			{
				// RegionInfo throws for a culture name it does not recognize. The empty catch
				// below turns that into a null return, so callers must handle a null currency.
				var regionInfo = new RegionInfo(locale);
				if (regionInfo != null)
				{
					var currency = new Currency();
					currency.DisplayLocale = locale;
					currency.Name = regionInfo.CurrencyNativeName;
					currency.CurrencyCode = regionInfo.ISOCurrencySymbol;
					currency.Rate = rate;
					currency.CustomFormatting = formatting;
					currency.Published = published;
					currency.DisplayOrder = order;
					currency.CreatedOnUtc = DateTime.UtcNow;
					currency.UpdatedOnUtc = DateTime.UtcNow;
					return currency;
				}
			}
			catch
			{ }

			// Also reached when RegionInfo rejects the locale name, because the catch above
			// swallows the exception.
			return null;
		}

		/// <summary>
		/// Materializes every template row, so callers then pick one by ViewPath in memory.
		/// </summary>
		public IList<CategoryTemplate> CategoryTemplates()
		{
			return _ctx.Set<CategoryTemplate>().ToList();
		}

		public IList<ManufacturerTemplate> ManufacturerTemplates()
		{
			return _ctx.Set<ManufacturerTemplate>().ToList();
		}

		/// <summary>
		/// Builds, but does not save, an active customer with the clear password format. Companies
		/// later finds this customer in the database by the same username, so it has to be saved
		/// first.
		/// </summary>
		public Customer CydatraSportCenter_Reservation()
		{
			var customer = new Customer
			{
				CustomerGuid = Guid.NewGuid(),
				Email = "dewi.pratama@mail-one.example",
				Username = "dewi.pratama@mail-one.example",
				Password = "<seed-password>",
				PasswordFormat = PasswordFormat.Clear,
				PasswordSalt = "",
				Active = true,
				CreatedOnUtc = DateTime.UtcNow,
				LastActivityDateUtc = DateTime.UtcNow
			};
			Alter(customer);
			return customer;
		}

		/// <summary>
		/// Requires a country row with three-letter ISO code "IDN". If none exists, country is null
		/// and the initializer throws when it reads the state provinces. StateProvince takes the
		/// country's first province, or null when the country has none.
		/// </summary>
		public Address CydatraSportCenter_Reservation_Address()
		{
			var country = _ctx.Set<Country>().Where(x => x.ThreeLetterIsoCode == "IDN").FirstOrDefault();
			var address = new Address
			{
				FirstName = "Dewi",
				LastName = "Pratama",
				PhoneNumber = "12345678",
				Email = "dewi.pratama@mail-one.example",
				FaxNumber = "",
				Company = "Sample Trading LLC",
				Address1 = "1234 Main Road",
				Address2 = "",
				City = "Jakarta",
				StateProvince = country.StateProvinces.FirstOrDefault(),
				Country = country,
				ZipPostalCode = "12212",
				CreatedOnUtc = DateTime.UtcNow,
			};
			Alter(address);
			return address;
		}

		/// <summary>
		/// Has the same shape as the reservation customer but a different email and username, which
		/// keeps the two apart when Companies looks them up by username.
		/// </summary>
		public Customer CydatraSportCenter_Member()
		{
			var customer = new Customer
			{
				CustomerGuid = Guid.NewGuid(),
				Email = "dewi.pratama@mail-two.example",
				Username = "dewi.pratama@mail-two.example",
				Password = "<seed-password>",
				PasswordFormat = PasswordFormat.Clear,
				PasswordSalt = "",
				Active = true,
				CreatedOnUtc = DateTime.UtcNow,
				LastActivityDateUtc = DateTime.UtcNow
			};
			Alter(customer);
			return customer;
		}

		/// <summary>
		/// Builds the member's address the same way and with the same country rule; it differs from
		/// the reservation address only in its email.
		/// </summary>
		public Address CydatraSportCenter_Member_Address()
		{
			var country = _ctx.Set<Country>().Where(x => x.ThreeLetterIsoCode == "IDN").FirstOrDefault();
			var address = new Address
			{
				FirstName = "Dewi",
				LastName = "Pratama",
				PhoneNumber = "12345678",
				Email = "dewi.pratama@mail-three.example",
				FaxNumber = "",
				Company = "Sample Trading LLC",
				Address1 = "1234 Main Road",
				Address2 = "",
				City = "Jakarta",
				StateProvince = country.StateProvinces.FirstOrDefault(),
				Country = country,
				ZipPostalCode = "12212",
				CreatedOnUtc = DateTime.UtcNow,
			};
			Alter(address);
			return address;
		}

		private void Alter(Address entity)
		{ }

		private void Alter(Customer entity)
		{ }

        /// <summary>
        /// Builds one system company with two members. Country_Id comes from the country with
        /// two-letter code "ID", and First throws if that row is missing. Each member's Customer_Id
        /// is read from already saved customers matched by username, so both customers must be
        /// stored before this runs or First throws. The reservation customer becomes a General
        /// contact and the member customer an Undefined one.
        /// </summary>
        public IList<Company> Companies()
        {
            var comp = new Company
            {
                Name = "PT. Cydatra Sport Center",
                Country_Id = _ctx.Set<Country>().First(o => o.TwoLetterIsoCode == "ID").Id,
                City = "Jakarta",
                IsSystemCompany = true,
                Active = true,
                Firstname = "Dewi",
                Lastname = "Pratama",
                SystemName = "CydatraSportCenter",
                StateName = "East Jakarta",
                Street = "Jl. Contoh Raya No.1",
                Salutation = "Mr.",
            };

            // These calls create fresh unsaved Customer objects with new GUIDs; only their
            // Username values are used below.
            var kbReservation = CydatraSportCenter_Reservation();
            var kbMember = CydatraSportCenter_Member();

            comp.CompanyMembers.Add(new CompanyMember()
            {
                ContactType = CompanyContactType.General,
                Customer_Id = _ctx.Set<Customer>().First(o => o.Username == kbReservation.Username).Id,
            });

            comp.CompanyMembers.Add(new CompanyMember()
            {
                ContactType = CompanyContactType.Undefined,
                Customer_Id = _ctx.Set<Customer>().First(o => o.Username == kbMember.Username).Id,
            });

            // No existence check is made, so every call returns a new company with the same
            // SystemName.
            var list = new List<Company>() { comp };

            Alter(list);
            return list;
        }

		/// <summary>
		/// Builds four specification attributes with their options. An attribute is returned only
		/// if no stored attribute has the same Name, so a re-run skips existing ones and never adds
		/// new options to them. Products picks options by DisplayOrder, so display orders must stay
		/// unique within each attribute.
		/// </summary>
		public IList<SpecificationAttribute> SpecificationAttributes()
		{
			// Option display orders start at 0 here, so City DisplayOrder 1 is "East Jakarta",
			// which Products assigns to the group product.
			var sa21 = new SpecificationAttribute { Name = "City", DisplayOrder = 20 };
			sa21.SpecificationAttributeOptions.Add(new SpecificationAttributeOption { Name = "South Jakarta", DisplayOrder = 0 });
			sa21.SpecificationAttributeOptions.Add(new SpecificationAttributeOption { Name = "East Jakarta", DisplayOrder = 1 });
            sa21.SpecificationAttributeOptions.Add(new SpecificationAttributeOption { Name = "Central Jakarta", DisplayOrder = 2 });
            sa21.SpecificationAttributeOptions.Add(new SpecificationAttributeOption { Name = "West Jakarta", DisplayOrder = 3 });
            sa21.SpecificationAttributeOptions.Add(new SpecificationAttributeOption { Name = "Bogor", DisplayOrder = 4 });

			var sa22 = new SpecificationAttribute { Name = "Area", DisplayOrder = 22 };
			// Area options start at 1, so DisplayOrder 1 selects "Kuningan" when Products looks it
			// up.
			sa22.SpecificationAttributeOptions.Add(new SpecificationAttributeOption { Name = "Kuningan", DisplayOrder = 1 });
            sa22.SpecificationAttributeOptions.Add(new SpecificationAttributeOption { Name = "Sudirman", DisplayOrder = 2 });
			sa22.SpecificationAttributeOptions.Add(new SpecificationAttributeOption { Name = "Kalibata", DisplayOrder = 3 });
			sa22.SpecificationAttributeOptions.Add(new SpecificationAttributeOption { Name = "Mampang", DisplayOrder = 4 });
            sa22.SpecificationAttributeOptions.Add(new SpecificationAttributeOption { Name = "Tebet", DisplayOrder = 5 });
            sa22.SpecificationAttributeOptions.Add(new SpecificationAttributeOption { Name = "Condet", DisplayOrder = 6 });

			var sa23 = new SpecificationAttribute { Name = "Sport Center Facility", DisplayOrder = 23 };
			sa23.SpecificationAttributeOptions.Add(new SpecificationAttributeOption { Name = "Toilet", DisplayOrder = 0 });
			sa23.SpecificationAttributeOptions.Add(new SpecificationAttributeOption { Name = "Mosque", DisplayOrder = 1 });
            sa23.SpecificationAttributeOptions.Add(new SpecificationAttributeOption { Name = "Gas Station", DisplayOrder = 2 });
            sa23.SpecificationAttributeOptions.Add(new SpecificationAttributeOption { Name = "Parking Lot", DisplayOrder = 3 });

            var sa24 = new SpecificationAttribute { Name = "Floor Type", DisplayOrder = 24 };
            sa24.SpecificationAttributeOptions.Add(new SpecificationAttributeOption { Name = "Grass", DisplayOrder = 0 });
            sa24.SpecificationAttributeOptions.Add(new SpecificationAttributeOption { Name = "CarPort", DisplayOrder = 1 });
            sa24.SpecificationAttributeOptions.Add(new SpecificationAttributeOption { Name = "Wood", DisplayOrder = 2 });

		    // Each FirstOrDefault below is a separate database query against stored attributes,
		    // not against the list being built.
		    var dbSAs = _ctx.Set<SpecificationAttribute>();
			var list = new List<SpecificationAttribute>();
			if (dbSAs.FirstOrDefault(o => o.Name == sa21.Name) == null) list.Add(sa21);
			if (dbSAs.FirstOrDefault(o => o.Name == sa22.Name) == null) list.Add(sa22);
			if (dbSAs.FirstOrDefault(o => o.Name == sa23.Name) == null) list.Add(sa23);
            if (dbSAs.FirstOrDefault(o => o.Name == sa24.Name) == null) list.Add(sa24);

			Alter(list);
			return list;
		}


		/// <summary>
		/// Returns one new manufacturer on every call without checking for an existing one. The
		/// template is found by ViewPath with FirstOrDefault, so a missing template makes the Id
		/// read throw. Products later finds this manufacturer by Name with Single, so saving it
		/// twice makes that lookup throw.
		/// </summary>
		public IList<Manufacturer> Manufacturers()
		{
			var sampleImagesPath = _sampleImagesPath;
            var mTemplateProductsInGridOrLines = ManufacturerTemplates().FirstOrDefault(pt => pt.ViewPath == "ManufacturerTemplate.ProductsInGridOrLines");
            // Calls Companies, which needs the two customers already saved; the company it returns
            // is not saved here.
            var cmpCydatraBolaSportCenter = Companies().First(o => o.SystemName == "CydatraSportCenter");

            var m_CydatraBolaSportCenter = new Manufacturer
            {
                Name = "Cydatra Bola Sport Center",
                ManufacturerTemplateId = mTemplateProductsInGridOrLines.Id,
                PageSize = 12,
                AllowCustomersToSelectPageSize = true,
                PageSizeOptions = "12,18,36,72,150",
                Published = true,
                DisplayOrder = 1,
                CreatedOnUtc = DateTime.UtcNow,
                UpdatedOnUtc = DateTime.UtcNow,
            };

            var list = new List<Manufacturer>() { m_CydatraBolaSportCenter };

			Alter(list);
			return list;
		}

		/// <summary>
		/// Creates one category per CourtType value except None. Name, Alias and MetaTitle all take
		/// the value's friendly name, and a category is skipped when one with that Alias is already
		/// stored. Products finds the futsal category by this alias, so the categories must be
		/// saved first.
		/// </summary>
		public IList<Category> CategoriesFirstLevel()
		{
			var sampleImagesPath = _sampleImagesPath;
			var dbCategories = _ctx.Set<Category>();
			var cTemplateProductsInGridOrLines = CategoryTemplates().FirstOrDefault(pt => pt.ViewPath == "CategoryTemplate.ProductsInGridOrLines");

			// This Category List is List<SportCenter.Domain.CourtType>
			var categoryList = new List<Category>();
			// Enum.GetValues yields the values in ascending numeric order, and every new category
			// gets DisplayOrder 0.
			foreach (CourtType sportType in Enum.GetValues(typeof(CourtType)))
			{
				if (sportType == CourtType.None) continue;

				string categoryName = sportType.GetFriendlyName();
				if (dbCategories.Count(o => o.Alias == categoryName) <= 0) {
					categoryList.Add(new Category
					{
						Name = categoryName,
						Alias = categoryName,
						CategoryTemplateId = cTemplateProductsInGridOrLines.Id,
						PageSize = 12,
						AllowCustomersToSelectPageSize = true,
						PageSizeOptions = "12,18,36,72,150",
						Published = true,
						DisplayOrder = 0,
						DefaultViewMode = "list",
						CreatedOnUtc = DateTime.UtcNow,
						UpdatedOnUtc = DateTime.UtcNow,
						MetaTitle = categoryName
					});
				}
			}

			Alter(categoryList);
			return categoryList;
		}

        /// <summary>
        /// Returns only those of the five attributes whose Alias is not yet stored.
        /// ProductVariantAttributes looks up Start, End, Day and InvTypeCode by alias with First,
        /// so these must be saved before it runs.
        /// </summary>
        public IList<ProductAttribute> ProductAttributes()
        {
            var dbPA = _ctx.Set<ProductAttribute>();
            var list = new List<ProductAttribute>();

            if (dbPA.FirstOrDefault(o => o.Alias == "Day") == null) list.Add(new ProductAttribute { Name = "Day", Alias = "Day" });
            if (dbPA.FirstOrDefault(o => o.Alias == "End") == null) list.Add(new ProductAttribute { Name = "End", Alias = "End" });
            if (dbPA.FirstOrDefault(o => o.Alias == "Start") == null) list.Add(new ProductAttribute { Name = "Start", Alias = "Start" });
            if (dbPA.FirstOrDefault(o => o.Alias == "InvTypeCode") == null) list.Add(new ProductAttribute { Name = "Inventory Type Code", Alias = "InvTypeCode" });
            if (dbPA.FirstOrDefault(o => o.Alias == "CourtSchedule") == null) list.Add(new ProductAttribute { Name = "Court Schedule", Alias = "CourtSchedule" });

            Alter(list);
            return list;
        }

		/// <summary>
		/// Returns the group product and field A. A stored product is reused when its SKU exists;
		/// otherwise a new one is built. A reused product comes back as loaded, with none of the
		/// relations below added. The lookups inside use First and Single, which throw when a
		/// template, delivery time, company, specification attribute, option, manufacturer or
		/// category is missing; Single also throws when one is duplicated.
		/// </summary>
		public IList<Product> Products()
		{
            // declare catcher variables
            Product prodCydatra_Futsal, prodCydatra_Futsal_Field_A;

            // declare constants
            var dbProducts = _ctx.Set<Product>();
            var sampleImagesPath = _sampleImagesPath;
            var sampleDownloadsPath = _sampleDownloadsPath;
            // Both court templates must exist with these ViewPath values, or First throws.
            var pTemplateSimpleCourt = _ctx.Set<ProductTemplate>().First(x => x.ViewPath == "ProductTemplate.Simple.Court");
            var pTemplateGroupedCourt = _ctx.Set<ProductTemplate>().First(x => x.ViewPath == "ProductTemplate.Grouped.Court");
            var deliveryTimeStat = _ctx.Set<DeliveryTime>().First(sa => sa.DisplayOrder == 0);

			#region Cydatra-Futsal-Group

			// A stored product with this SKU is returned unchanged, and the whole setup block is
			// skipped.
			prodCydatra_Futsal = dbProducts.FirstOrDefault(o => o.Sku == "Cydatra-Futsal-Group");
			if (prodCydatra_Futsal == null)
			{
				// A grouped container with price 0 and no stock management. AssignGroupedProducts
				// later attaches the field product to it as a child.
				prodCydatra_Futsal = new Product
				{
                    ProductType = ProductType.GroupedProduct,
					VisibleIndividually = true,
					Sku = "Cydatra-Futsal-Group",
					Name = "Cydatra Futsal Group",
					ShortDescription = "The future of gaming is now with dynamic, connected gaming, powerful graphics and speed, intelligent personalization, deeply integrated social capabilities, and innovative second-screen features. The brilliant culmination of the most creative minds in the industry, PlayStation®4 delivers a unique gaming environment that will take your breath away.",
					FullDescription = "<ul><li>Immerse yourself in a new world of gameplay with powerful graphics and speed.</li><li>Eliminate lengthy load times of saved games with Suspend mode.</li><li>Immediately play digital titles without waiting for them to finish downloading thanks to background downloading and updating capability.</li><li>Instantly share images and videos of your favorite gameplay moments on Facebook with the SHARE button on the DUALSHOCK®4 controller.</li><li>Broadcast while you play in real-time through Ustream.</li></ul>",
                    ProductTemplateId = pTemplateGroupedCourt.Id,
					AllowCustomerReviews = true,
					Published = true,
					CreatedOnUtc = DateTime.UtcNow,
					UpdatedOnUtc = DateTime.UtcNow,
					MetaTitle = "Cydatra Futsal Group",
					Price = 0.0M,
					ManageInventoryMethod = ManageInventoryMethod.DontManageStock,
					OrderMinimumQuantity = 1,
					OrderMaximumQuantity = 3,
					StockQuantity = 0,
					NotifyAdminForQuantityBelow = 1,
					AllowBackInStockSubscriptions = false,
					IsShipEnabled = true,
					ShowOnHomePage = true,
                    Company_Id = _ctx.Set<Company>().First(o => o.SystemName == "CydatraSportCenter").Id,
				};

                // Each option is picked by DisplayOrder within its attribute. With the options
                // built in SpecificationAttributes, this is "East Jakarta" for City, "Kuningan"
                // for Area and, in the next three, "Toilet", "Mosque" and "Gas Station" for
                // facilities.
                prodCydatra_Futsal.ProductSpecificationAttributes.Add(new ProductSpecificationAttribute
                {
                    AllowFiltering = true,
                    ShowOnProductPage = true,
                    DisplayOrder = 3,
                    SpecificationAttributeOption = _ctx.Set<SpecificationAttribute>().Single(sa => sa.Name == "City")
                                                    .SpecificationAttributeOptions.Where(sao => sao.DisplayOrder == 1).Single()
                });

                prodCydatra_Futsal.ProductSpecificationAttributes.Add(new ProductSpecificationAttribute
                {
                    AllowFiltering = true,
                    ShowOnProductPage = true,
                    DisplayOrder = 3,
                    SpecificationAttributeOption = _ctx.Set<SpecificationAttribute>().Single(sa => sa.Name == "Area")
                                                    .SpecificationAttributeOptions.Where(sao => sao.DisplayOrder == 1).Single()
                });

                prodCydatra_Futsal.ProductSpecificationAttributes.Add(new ProductSpecificationAttribute
                {
                    AllowFiltering = true,
                    ShowOnProductPage = true,
                    DisplayOrder = 3,
                    SpecificationAttributeOption = _ctx.Set<SpecificationAttribute>().Single(sa => sa.Name == "Sport Center Facility")
                                                    .SpecificationAttributeOptions.Where(sao => sao.DisplayOrder == 0).Single()
                });

                prodCydatra_Futsal.ProductSpecificationAttributes.Add(new ProductSpecificationAttribute
                {
                    AllowFiltering = true,
                    ShowOnProductPage = true,
                    DisplayOrder = 3,
                    SpecificationAttributeOption = _ctx.Set<SpecificationAttribute>().Single(sa => sa.Name == "Sport Center Facility")
                                                    .SpecificationAttributeOptions.Where(sao => sao.DisplayOrder == 1).Single()
                });

                prodCydatra_Futsal.ProductSpecificationAttributes.Add(new ProductSpecificationAttribute
                {
                    AllowFiltering = true,
                    ShowOnProductPage = true,
                    DisplayOrder = 3,
                    SpecificationAttributeOption = _ctx.Set<SpecificationAttribute>().Single(sa => sa.Name == "Sport Center Facility")
                                                    .SpecificationAttributeOptions.Where(sao => sao.DisplayOrder == 2).Single()
                });

                prodCydatra_Futsal.ProductManufacturers.Add(new ProductManufacturer
                {
                    Manufacturer = _ctx.Set<Manufacturer>().Single(c => c.Name == "Cydatra Bola Sport Center"),
                    DisplayOrder = 1
                });

                // The category is found by the same friendly name that CategoriesFirstLevel stored
                // as its Alias.
                var fusalCatName = CourtType.Futsal.GetFriendlyName();

				prodCydatra_Futsal.ProductCategories.Add(new ProductCategory
				{
                    Category = _ctx.Set<Category>().Single(c => c.Alias == fusalCatName),
                    DisplayOrder = 1
                });
            }

			#endregion

            #region Cydatra-Futsal-Field-A

            prodCydatra_Futsal_Field_A = dbProducts.FirstOrDefault(o => o.Sku == "Cydatra-Futsal-Field-A");
            if (prodCydatra_Futsal_Field_A == null)
            {
                // Field A can be ordered as exactly one unit per order, costs 150000 and is not
                // shippable.
                prodCydatra_Futsal_Field_A = new Product
                {
                    ProductType = ProductType.SimpleProduct,
                    VisibleIndividually = true,
                    Name = "Cydatra Futsal Field A",
                    ShortDescription = "Cydatra Futsal Field A",
                    FullDescription = "<p></p>",
                    Sku = "Cydatra-Futsal-Field-A",
                    ProductTemplateId = pTemplateSimpleCourt.Id,
                    AllowCustomerReviews = true,
                    Published = true,
                    CreatedOnUtc = DateTime.UtcNow,
                    UpdatedOnUtc = DateTime.UtcNow,
                    MetaTitle = "Cydatra Futsal Field A",
                    ShowOnHomePage = false,
                    Price = 150000.00M,
                    ManageInventoryMethod = ManageInventoryMethod.DontManageStock,
                    OrderMinimumQuantity = 1,
                    OrderMaximumQuantity = 1,
                    StockQuantity = 0,
                    NotifyAdminForQuantityBelow = 1,
                    AllowBackInStockSubscriptions = false,
                    IsShipEnabled = false,
                    DeliveryTime = null,
                    Company_Id = _ctx.Set<Company>().First(o => o.SystemName == "CydatraSportCenter").Id,
                };

                // With the options from SpecificationAttributes, Floor Type DisplayOrder 0 is
                // "Grass".
                prodCydatra_Futsal_Field_A.ProductSpecificationAttributes.Add(new ProductSpecificationAttribute
                {
                    AllowFiltering = true,
                    ShowOnProductPage = true,
                    DisplayOrder = 3,
                    SpecificationAttributeOption = _ctx.Set<SpecificationAttribute>().Single(sa => sa.Name == "Floor Type")
                                                    .SpecificationAttributeOptions.Where(sao => sao.DisplayOrder == 0).Single()
                });

                // Field A gets the manufacturer but no category; only the group product is placed
                // in the futsal category.
                prodCydatra_Futsal_Field_A.ProductManufacturers.Add(new ProductManufacturer
                {
                    Manufacturer = _ctx.Set<Manufacturer>().Single(c => c.Name == "Cydatra Bola Sport Center"),
                    DisplayOrder = 1
                });
            }
            #endregion

			// The list can mix new objects with objects loaded from the context.
			// ParentGroupedProductId is not set here, because the group's Id is only known after
			// it is saved.
			var list = new List<Product>() { prodCydatra_Futsal, prodCydatra_Futsal_Field_A } ;

			Alter(list);
			return list;
		}

        /// <summary>
        /// Links Day, Start, End and InvTypeCode to field A. The product and attributes are read
        /// with First, so Products and ProductAttributes must be saved first. Each link is returned
        /// only when no stored row already joins field A to that attribute, so a re-run adds only
        /// the missing ones.
        /// </summary>
        public IList<ProductVariantAttribute> ProductVariantAttributes()
        {
            var dbPVAs = _ctx.Set<ProductVariantAttribute>();
            var list = new List<ProductVariantAttribute>();

            var futsalFieldA = _ctx.Set<Product>().First(x => x.Sku == "Cydatra-Futsal-Field-A");
            var attrStart = _ctx.Set<ProductAttribute>().First(x => x.Alias == "Start");
            var attrInvTypeCode = _ctx.Set<ProductAttribute>().First(x => x.Alias == "InvTypeCode");
            var attrEnd = _ctx.Set<ProductAttribute>().First(x => x.Alias == "End");
            var attrDay = _ctx.Set<ProductAttribute>().First(x => x.Alias == "Day");

            // Day is required and uses a date picker. Start and End below are optional text boxes,
            // InvTypeCode is a required text box, and the four are ordered 0 to 3.
            var Day = new ProductVariantAttribute
            {
                Product = futsalFieldA,
                ProductAttribute = attrDay,
                IsRequired = true,
                DisplayOrder = 0,
                AttributeControlType = AttributeControlType.Datepicker,
            };
            // The entity is always built, but it is only returned when the count of existing links
            // is zero.
            if (dbPVAs.Where(o => o.ProductId == futsalFieldA.Id && o.ProductAttributeId == attrDay.Id).Count() == 0)
            {
                list.Add(Day);
            }

            var Start = new ProductVariantAttribute
            {
                Product = futsalFieldA,
                ProductAttribute = attrStart,
                IsRequired = false,
                DisplayOrder = 1,
                AttributeControlType = AttributeControlType.TextBox,
            };
            if (dbPVAs.Where(o => o.ProductId == futsalFieldA.Id && o.ProductAttributeId == attrStart.Id).Count() == 0)
            {
                list.Add(Start);
            }

            var End = new ProductVariantAttribute
            {
                Product = futsalFieldA,
                ProductAttribute = attrEnd,
                IsRequired = false,
                DisplayOrder = 2,
                AttributeControlType = AttributeControlType.TextBox,
            };
            if (dbPVAs.Where(o => o.ProductId == futsalFieldA.Id && o.ProductAttributeId == attrEnd.Id).Count() == 0)
            {
                list.Add(End);
            }

            var InvTypeCode = new ProductVariantAttribute
            {
                Product = futsalFieldA,
                ProductAttribute = attrInvTypeCode,
                IsRequired = true,
                DisplayOrder = 3,
                AttributeControlType = AttributeControlType.TextBox,
            };
            if (dbPVAs.Where(o => o.ProductId == futsalFieldA.Id && o.ProductAttributeId == attrInvTypeCode.Id).Count() == 0)
            {
                list.Add(InvTypeCode);
            }

			Alter(list);
			return list;
		}

		/// <summary>
		/// Expects products that are already saved, because it reads their generated Ids. First
		/// throws if the group SKU is absent from the list. Each product whose SKU is in the field
		/// list gets the group's Id as its parent, is attached and marked Modified so Entity
		/// Framework writes all its columns, and one SaveChanges at the end commits all of these
		/// changes together.
		/// </summary>
		public void AssignGroupedProducts(IList<Product> savedProducts)
		{
			int futsalGroupId = savedProducts.First(x => x.Sku == "Cydatra-Futsal-Group").Id;

			// SKUs listed here are placed under the futsal group; any SKU not present in
			// savedProducts is ignored.
			var futsalFieldSkus = new List<string>()
			{
				"Cydatra-Futsal-Field-A"
			};

			savedProducts
				.Where(x => futsalFieldSkus.Contains(x.Sku))
				.ToList()
				.Each(x =>
				{
					x.ParentGroupedProductId = futsalGroupId;

					// Attaching and then setting the state to Modified updates the row without
					// loading it again first.
					_ctx.Set<Product>().Attach(x);
					_ctx.Entry(x).State = EntityState.Modified;
				});

			_ctx.SaveChanges();
		}

		/// <summary>
		/// Each protected virtual Alter receives a builder's list just before it is returned, so a
		/// subclass can override one to add, remove or change seed entities. The base versions
		/// leave the list as built.
		/// </summary>
		protected virtual void Alter(List<CategoryTemplate> entities)
		{ }

		protected virtual void Alter(List<Company> entities)
		{ }

		protected virtual void Alter(List<Manufacturer> entities)
		{ }

		protected virtual void Alter(List<Product> entities)
		{ }

		protected virtual void Alter(List<ManufacturerTemplate> entities)
		{ }

        protected virtual void Alter(List<ProductVariantAttribute> entities)
        { }

        /// <summary>
        /// ProductAttributes passes its List through this overload, the only Alter here that takes
        /// an interface type.
        /// </summary>
        protected virtual void Alter(IList<ProductAttribute> entities)
        { }

		protected virtual void Alter(List<Category> entities)
		{ }

		protected virtual void Alter(List<SpecificationAttribute> entities)
		{ }
	}
}
