/*
 * Keeps sport facility records, each tying a catalog product to a company with a facility type
 * and, for courts, a court type. All facility reads start from one unfiltered queryable over the
 * facility table, and the paged reads order by Id before paging. Inserts and updates write through
 * the repository and then publish an entity event. The string-based InsertFacility first builds
 * and saves a catalog product, then gives it a category, a search-engine slug and an activity-log
 * entry. For courts it also adds day and time-slot attributes, and it finishes by inserting the
 * facility row that points at the new product id.
 */
using System;
using System.Collections.Generic;
using SmartStore;
using SmartStore.Core.Data;
using System.Linq;
using SmartStore.Core;
using SmartStore.Core.Caching;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Customers;
using SmartStore.Core.Domain.Localization;
using SmartStore.Core.Domain.Media;
using SmartStore.Core.Domain.Seo;
using SmartStore.Core.Events;
using SmartStore.Core.Logging;
using SmartStore.Services.Catalog;
using SmartStore.Services.Customers;
using SmartStore.Services.Localization;
using SmartStore.Services.Media;
using SmartStore.Services.Seo;
using SmartStore.Services.Stores;
using Renravia.SportCenter.Domain;
using System.Data.Entity;
namespace Renravia.SportCenter.Services
{
    /// <summary>
    /// Represents a service to manage sport facilities.
    /// </summary>
    /// 
    public class SportFacilityService : ISportFacilityService
    {
        #region Constructor

        /// <summary>
        /// Source of every facility query and the target of all facility writes in this class.
        /// </summary>
        private readonly IRepository<SportFacility> _facilityRepository;
        private readonly IStoreService _storeService;
        private readonly IProductService _productService;
        private readonly IWorkContext _workContext;
        private readonly IEventPublisher _eventPublisher;
        private readonly ICacheManager _cacheManager;
        private readonly IRepository<Product> _productRepository;
        private readonly IRepository<Company> _companyRepository;
        /// <summary>
        /// Used only to look up the simple and grouped product templates by view path when a
        /// product is created.
        /// </summary>
        private readonly IRepository<ProductTemplate> _productTemplateRepository;
        private readonly ICategoryService _categoryService;
        /// <summary>
        /// Categories are found by alias here, either the court type name or the facility type
        /// name.
        /// </summary>
        private readonly IRepository<Category> _categoryRepository;
        /// <summary>
        /// Supplies the product attribute ids that the court schedule and day attributes are linked
        /// to.
        /// </summary>
        private readonly SportCenterSetting _setting;
        private readonly ICompanyService _companyService;
        private readonly IProductAttributeService _productAttributeService;
        private readonly ILocalizationService _localizationService;
        private readonly ICustomerActivityService _customerActivityService;
        private readonly IUrlRecordService _urlRecordService;
        private readonly SeoSettings _seoSettings;
        /// <summary>
        /// Only stores the injected dependencies; nothing is looked up or called during
        /// construction.
        /// </summary>
        public SportFacilityService(
            ICacheManager cacheManager,
            IRepository<SportFacility> facilityRepository,
            IRepository<Product> productRepository,
            IRepository<Company> companyRepository,
            IProductService productService,
            ICompanyService companyService,
            IRepository<ProductTemplate> productTemplateRepository,
            ICategoryService categoryService,
            IRepository<Category> categoryRepository,
            IUrlRecordService urlRecordService,
            IProductAttributeService productAttributeService,
            IStoreService storeService,
            ILocalizationService localizationService,
            ICustomerActivityService customerActivityService,
            SeoSettings seoSettings,
            SportCenterSetting setting,
            IWorkContext workContext,
            IEventPublisher eventPublisher)
        {
            this._setting = setting;
            this._cacheManager = cacheManager;
            this._facilityRepository = facilityRepository;
            this._productRepository = productRepository;
            this._storeService = storeService;
            this._productService = productService;
            this._workContext = workContext;
            this._eventPublisher = eventPublisher;
            this._companyRepository = companyRepository;
            this._categoryService = categoryService;
            this._productTemplateRepository = productTemplateRepository;
            this._productAttributeService = productAttributeService;
            this._categoryRepository = categoryRepository;
            this._companyService = companyService;
            this._localizationService = localizationService;
            this._customerActivityService = customerActivityService;
            this._urlRecordService = urlRecordService;
            this._seoSettings = seoSettings;
        }
        #endregion
        #region 仪器设备

        /// <summary>
        /// Returns an unfiltered, unordered query that runs nothing until it is enumerated.
        /// Callers' Where and OrderBy calls therefore compose into one database query.
        /// </summary>
        public IQueryable<SportFacility> GetFacilities()
        {
            var query = from f in _facilityRepository.Table
                        select f;
            return query;
        }

        /// <summary>
        /// Orders by Id first so that the same page index gives the same rows each time the table
        /// is unchanged.
        /// </summary>
        public IPagedList<SportFacility> GetFacilities(int pageIndex, int pageSize)
        {
            return new PagedList<SportFacility>(GetFacilities().OrderBy(f => f.Id), pageIndex, pageSize);
        }

        /// <summary>
        /// Deletes the facilities of a product
        /// </summary>
        /// <param name="entity">Product</param>
        public void DeleteFacilitiesByProduct(Product entity)
        {
            // ToList materializes the matches before any row is deleted, so the query is not still
            // being read while rows are removed. Each match then goes through DeleteFacility one
            // at a time. The product must not be null because its Id is read for the filter.
            GetFacilities().Where(f => f.ProductId == entity.Id).ToList().ForEach(DeleteFacility);
        }

        /// <summary>
        /// Deletes the facilities of the member's company
        /// </summary>
        /// <param name="entity">Company member</param>
        public void DeleteFacilitiesByCompany(CompanyMember entity)
        {
            // Matches on the member's Company_Id, so every facility of that company is removed,
            // whatever product it belongs to.
            GetFacilities().Where(f => f.CompanyId == entity.Company_Id).ToList().ForEach(DeleteFacility);
        }

        /// <summary>
        /// Gets SportFacility by product identifier
        /// </summary>
        /// <param name="productId">Product identifier</param>
        /// <returns>SportFacility</returns>
        public SportFacility GetFacilityByProductId(int productId)
        {
            // There is no ordering here, so if several facilities share a product, this code does
            // not fix which one comes back. It returns null when none match.
            return GetFacilities().FirstOrDefault(o => o.ProductId == productId);
        }
        /// <summary>
        /// Deletes a SportFacility
        /// </summary>
        /// <param name="facility">SportFacility</param>
        public void DeleteFacility(SportFacility facility)
        {
            // A null argument fails fast instead of reaching the repository.
            if (facility == null)
                throw new ArgumentNullException("facility");

            // Unlike insert and update, no entity event is raised after a delete.
            _facilityRepository.Delete(facility);

        }
        /// <summary>
        /// Inserts a SportFacility
        /// </summary>
        /// <param name="facility">SportFacility</param>
        public void InsertFacility(SportFacility facility)
        {
            if (facility == null)
                throw new ArgumentNullException("facility");

            _facilityRepository.Insert(facility);

            // The event is published only after the repository insert returns, so a failing insert
            // raises no event.
            _eventPublisher.EntityInserted(facility);
        }
        /// <summary>
        /// Updates the SportFacility
        /// </summary>
        /// <param name="facility">SportFacility</param>
        public void UpdateFacility(SportFacility facility)
        {
            if (facility == null)
                throw new ArgumentNullException("facility");

            _facilityRepository.Update(facility);

            // As with insert, the event follows a successful repository update.
            _eventPublisher.EntityUpdated(facility);
        }
        /// <summary>
        /// Returns one page of facilities whose product id is in the list, optionally limited to
        /// one facility type, ordered by Id.
        /// </summary>
        public IPagedList<SportFacility> GetFacilitiesByProductIds(IList<int> productIds, int pageIndex, int pageSize, FacilityType? type = null)
        {
            // An empty id list short-circuits to an empty page without querying. The list itself
            // must not be null, because Any is called on it.
            if (!productIds.Any())
            {
                return new PagedList<SportFacility>(new List<SportFacility>(), pageIndex, pageSize);
            }
            // Turns the optional enum into a nullable int so the query compares it with the
            // integer FacilityTypeId column. For example, a null type leaves typeId null, the
            // second condition is always true, and every type is returned. Passing Court keeps
            // only rows whose FacilityTypeId equals (int)Court.
            var typeId = type == null ? null : (int?)type.Value;
            return new PagedList<SportFacility>(_facilityRepository.Table
                    .Where(f => productIds.Contains(f.ProductId) && (typeId == null || f.FacilityTypeId == typeId))
                .OrderBy(f => f.Id), pageIndex, pageSize);
        }
        #endregion

        /// <summary>
        /// Creates a catalog product for a new facility and then its facility row. courtTypeText
        /// must hold an integer when the type is Court or SportCenterBuilding.
        /// </summary>
        public void InsertFacility(string facilityName, int companyId, FacilityType spcfactype, string courtTypeText = null)
        {
            Category category = null;
            Product product = null;
            var isCourt = spcfactype == FacilityType.Court;
            var isSportCenter = spcfactype == FacilityType.SportCenterBuilding;
            // The chosen template's Id is read when the product is built, so a template with the
            // matching view path must exist.
            var simpleTemplate = _productTemplateRepository.GetFirst(x => x.ViewPath == "ProductTemplate.Simple");
            var groupedTemplate = _productTemplateRepository.GetFirst(x => x.ViewPath == "ProductTemplate.Group");
            // Sport center buildings become grouped products with stock not managed and a stock of
            // zero.
            if (isSportCenter)
            {
                product = new Product
                {
                    ProductType = ProductType.GroupedProduct,
                    VisibleIndividually = true,
                    Name = facilityName,
                    ShortDescription = "Put your description here.",
                    FullDescription = "<p>Put your description here</p>",
                    ProductTemplateId = groupedTemplate.Id,
                    AllowCustomerReviews = true,
                    Published = true,
                    CreatedOnUtc = DateTime.UtcNow,
                    UpdatedOnUtc = DateTime.UtcNow,
                    MetaTitle = facilityName,
                    ShowOnHomePage = false,
                    ManageInventoryMethod = ManageInventoryMethod.DontManageStock,
                    IsRentStock = true,

                    OrderMinimumQuantity = 1,
                    OrderMaximumQuantity = 1,
                    StockQuantity = 0,
                    NotifyAdminForQuantityBelow = 1,
                    AllowBackInStockSubscriptions = false,
                    Company_Id = companyId,
                    IsShipEnabled = false//物流发送
                };
            }
            else
            {
                // Every other type becomes a simple product with managed stock of 1000. Minimum
                // and maximum order quantity are both 1, so each order line takes exactly one
                // unit.
                product = new Product
                {
                    ProductType = ProductType.SimpleProduct,
                    VisibleIndividually = true,
                    Name = facilityName,
                    ShortDescription = "Put your description here.",
                    FullDescription = "<p>Put your description here</p>",
                    ProductTemplateId = simpleTemplate.Id,
                    AllowCustomerReviews = true,
                    Published = true,
                    CreatedOnUtc = DateTime.UtcNow,
                    UpdatedOnUtc = DateTime.UtcNow,
                    MetaTitle = facilityName,
                    ShowOnHomePage = false,
                    ManageInventoryMethod = ManageInventoryMethod.ManageStock,
                    IsRentStock = true,

                    OrderMinimumQuantity = 1,
                    OrderMaximumQuantity = 1,
                    StockQuantity = 1000,
                    NotifyAdminForQuantityBelow = 1,
                    AllowBackInStockSubscriptions = false,
                    Company_Id = companyId,
                    IsShipEnabled = false
                };
            }
            // Futsal is only a placeholder for types that are neither courts nor buildings. Those
            // types never read it, because their facility row stores a null court type.
            CourtType courtType = CourtType.Futsal;
            if (isCourt || isSportCenter)
            {
                // int.Parse throws if the text is null or not numeric. The parsed number becomes a
                // CourtType, and that enum's name is the category alias looked up next. For
                // example, text that parses to CourtType.Futsal's value looks up alias "Futsal".
                courtType = int.Parse(courtTypeText).Convert<CourtType>();
                category = _categoryRepository.GetFirst(o => o.Alias == courtType.ToString());
                product.ProductCategories.Add(new ProductCategory()
                {
                    Category = category,
                    DisplayOrder = 1
                });
            }
            else
            {
                // Other facility types are filed under the category whose alias equals the
                // facility type's enum name.
                category = _categoryRepository.GetFirst(o => o.Alias == spcfactype.ToString());
                product.ProductCategories.Add(new ProductCategory()
                {
                    Category = category,
                    DisplayOrder = 1
                });
            }

            // The product is saved first because the slug, the attributes and the facility row
            // that follow all refer to the saved product and its Id.
            _productService.InsertProduct(product);
            //search engine name
            var seName = product.ValidateSeName(null, product.Name, true, _urlRecordService, _seoSettings);
            _urlRecordService.SaveSlug(product, seName, 0);
            //activity log
            _customerActivityService.InsertActivity("AddNewProduct", _localizationService.GetResource("ActivityLog.AddNewProduct"), product.Name);
            // Only courts get the day and time-slot attributes used for booking. Sport center
            // buildings parse a court type for their category but get no attributes.
            if (isCourt)
            {
                #region 创建属性和属性值
                // The time-slot attribute is a required dropdown with display order 1, so it comes
                // after the day picker, which has order 0.
                var productVariantAttribute = new ProductVariantAttribute()
                {
                    Product = product,
                    ProductAttributeId = _setting.ProdAttrId_CourtSchedule,
                    IsRequired = true,
                    DisplayOrder = 1,
                    AttributeControlType = AttributeControlType.DropdownList
                };
                // Each slot is a one-hour range with quantity 1, and DisplayOrder runs 0 to 15 in
                // list order across sixteen slots. Ranges 02:00-07:00, 12:00-13:00 and 17:00-19:00
                // are not in the list, so they cannot be chosen.
                productVariantAttribute.ProductVariantAttributeValues.Add(new ProductVariantAttributeValue
                {
                    Name = "00:00-01:00",
                    Alias = "00:00-01:00",
                    DisplayOrder = 0,
                    Quantity = 1,
                    ValueType = ProductVariantAttributeValueType.Simple
                });
                productVariantAttribute.ProductVariantAttributeValues.Add(new ProductVariantAttributeValue
                {
                    Name = "01:00-02:00",
                    Alias = "01:00-02:00",
                    DisplayOrder = 1,
                    Quantity = 1,
                    ValueType = ProductVariantAttributeValueType.Simple
                });
                productVariantAttribute.ProductVariantAttributeValues.Add(new ProductVariantAttributeValue
                {
                    Name = "07:00-08:00",
                    Alias = "07:00-08:00",
                    DisplayOrder = 2,
                    Quantity = 1,
                    ValueType = ProductVariantAttributeValueType.Simple
                });
                productVariantAttribute.ProductVariantAttributeValues.Add(new ProductVariantAttributeValue
                {
                    Name = "08:00-09:00",
                    Alias = "08:00-09:00",
                    DisplayOrder = 3,
                    Quantity = 1,
                    ValueType = ProductVariantAttributeValueType.Simple
                });
                productVariantAttribute.ProductVariantAttributeValues.Add(new ProductVariantAttributeValue
                {
                    Name = "09:00-10:00",
                    Alias = "09:00-10:00",
                    DisplayOrder = 4,
                    Quantity = 1,
                    ValueType = ProductVariantAttributeValueType.Simple
                });
                productVariantAttribute.ProductVariantAttributeValues.Add(new ProductVariantAttributeValue
                {
                    Name = "10:00-11:00",
                    Alias = "10:00-11:00",
                    DisplayOrder = 5,
                    Quantity = 1,
                    ValueType = ProductVariantAttributeValueType.Simple
                });
                productVariantAttribute.ProductVariantAttributeValues.Add(new ProductVariantAttributeValue
                {
                    Name = "11:00-12:00",
                    Alias = "11:00-12:00",
                    DisplayOrder = 6,
                    Quantity = 1,
                    ValueType = ProductVariantAttributeValueType.Simple
                });
                productVariantAttribute.ProductVariantAttributeValues.Add(new ProductVariantAttributeValue
                {
                    Name = "13:00-14:00",
                    Alias = "13:00-14:00",
                    DisplayOrder = 7,
                    Quantity = 1,
                    ValueType = ProductVariantAttributeValueType.Simple
                });
                productVariantAttribute.ProductVariantAttributeValues.Add(new ProductVariantAttributeValue
                {
                    Name = "14:00-15:00",
                    Alias = "14:00-15:00",
                    DisplayOrder = 8,
                    Quantity = 1,
                    ValueType = ProductVariantAttributeValueType.Simple
                });
                productVariantAttribute.ProductVariantAttributeValues.Add(new ProductVariantAttributeValue
                {
                    Name = "15:00-16:00",
                    Alias = "15:00-16:00",
                    DisplayOrder = 9,
                    Quantity = 1,
                    ValueType = ProductVariantAttributeValueType.Simple
                });
                productVariantAttribute.ProductVariantAttributeValues.Add(new ProductVariantAttributeValue
                {
                    Name = "16:00-17:00",
                    Alias = "16:00-17:00",
                    DisplayOrder = 10,
                    Quantity = 1,
                    ValueType = ProductVariantAttributeValueType.Simple
                });
                productVariantAttribute.ProductVariantAttributeValues.Add(new ProductVariantAttributeValue
                {
                    Name = "19:00-20:00",
                    Alias = "19:00-20:00",
                    DisplayOrder = 11,
                    Quantity = 1,
                    ValueType = ProductVariantAttributeValueType.Simple
                });
                productVariantAttribute.ProductVariantAttributeValues.Add(new ProductVariantAttributeValue
                {
                    Name = "20:00-21:00",
                    Alias = "20:00-21:00",
                    DisplayOrder = 12,
                    Quantity = 1,
                    ValueType = ProductVariantAttributeValueType.Simple
                });
                productVariantAttribute.ProductVariantAttributeValues.Add(new ProductVariantAttributeValue
                {
                    Name = "21:00-22:00",
                    Alias = "21:00-22:00",
                    DisplayOrder = 13,
                    Quantity = 1,
                    ValueType = ProductVariantAttributeValueType.Simple
                });
                productVariantAttribute.ProductVariantAttributeValues.Add(new ProductVariantAttributeValue
                {
                    Name = "22:00-23:00",
                    Alias = "22:00-23:00",
                    DisplayOrder = 14,
                    Quantity = 1,
                    ValueType = ProductVariantAttributeValueType.Simple
                });
                // The last slot ends at 00:00, so its text reads as a wrap past midnight rather
                // than a later hour.
                productVariantAttribute.ProductVariantAttributeValues.Add(new ProductVariantAttributeValue
                {
                    Name = "23:00-00:00",
                    Alias = "23:00-00:00",
                    DisplayOrder = 15,
                    Quantity = 1,
                    ValueType = ProductVariantAttributeValueType.Simple
                });

                // The day attribute is a required date picker tied to the configured day attribute
                // id.
                var dayProductVariantAttribute = new ProductVariantAttribute()
                {
                    Product = product,
                    ProductAttributeId = _setting.ProdAttrId_Day,
                    IsRequired = true,
                    DisplayOrder = 0,
                    AttributeControlType = AttributeControlType.Datepicker
                };
                // The day attribute is inserted before the schedule attribute. The slot values are
                // not inserted on their own; they go in through the schedule attribute's value
                // collection.
                _productAttributeService.InsertProductVariantAttribute(dayProductVariantAttribute);
                _productAttributeService.InsertProductVariantAttribute(productVariantAttribute);
                #endregion

                // Goes through InsertFacility, so the new court row also raises the
                // entity-inserted event. It stores the parsed court type and the id of the product
                // saved above.
                InsertFacility(new SportFacility
                {
                    CourtTypeId = (int)courtType,
                    CompanyId = companyId,
                    FacilityTypeId = (int)FacilityType.Court,
                    ProductId = product.Id,
                });
            }
            else
            {
                // Every non-court type, including sport center buildings, is stored with a null
                // court type and its own facility type id.
                InsertFacility(new SportFacility
                {
                    CourtTypeId = null,
                    CompanyId = companyId,
                    FacilityTypeId = (int)spcfactype,
                    ProductId = product.Id,
                });
            }
        }
    }
}
