/*
 * Keeps court products, their facility records and their bookable schedules in step with the store
 * catalog through store events. When a grouped product is saved, the bound facility model is
 * stored, and its shared contact, location and operating-hour fields are copied to a facility for
 * each child product. Each child also gets an inventory type seeded with default schedule items.
 * Each inserted or updated court schedule becomes a variant attribute combination whose attribute
 * XML holds its day and a code of the form item:schedule:rate, priced from the matching rate. That
 * code is later parsed back to add start and end times to attribute descriptions, while other
 * handlers add admin tabs and put the facility's current date-time into view data.
 */
using SmartStore.Web.Framework.Mvc;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Autofac;
using SmartStore.Services.Catalog;
using SmartStore.Core.Events;
using SmartStore.Web.Framework.Events;
using SmartStore.Web.Framework.UI;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Directory;
using Renravia.SportCenter.Services;
using Renravia.SportCenter.Data;
using Renravia.SportCenter.Domain;
using Renravia.SportCenter.Models;
using Renravia.SportCenter.Helpers;
using System;
using SmartStore.Core;
using SmartStore;
using System.Collections.Specialized;
using AutoMapper;
using System.Web.Http.Routing;
using System.Web.Http;
using SmartStore.Services.Localization;
using System.Collections;
using SmartStore.Services.Media;

namespace Renravia.SportCenter.Events
{
    /// <summary>
    /// Consumes eleven event types; the handlers for product insert, update and delete, schedule
    /// deletion and price modification have empty bodies, so only six of them act.
    /// </summary>
    public class SportFacilityEvents :
         IConsumer<EntityInserted<Product>>,
         IConsumer<EntityDeleted<Product>>,
         IConsumer<EntityUpdated<Product>>,
         IConsumer<EntityInserted<CourtSchedule>>,
         IConsumer<EntityUpdated<CourtSchedule>>,
         IConsumer<EntityDeleted<CourtSchedule>>,
         IConsumer<ModelBoundEvent>,
         IConsumer<TabStripCreated>,
         IConsumer<ModifyPriceEvent>,
         IConsumer<ModifyAttributeInfoEvent>,
         IConsumer<ViewDataAppend>
    {
        private readonly ICourtScheduleService _courtScheduleService;
        private readonly ISportFacilityService _sportFacilityService;
        private readonly IProductService _productService;
        private readonly IProductAttributeService _productAttributeService;
        private readonly IProductAttributeParser _productAttributeParser;
        private readonly IWebHelper _webHelper;
        /// <summary>
        /// Holds the plugin's enabled flag and the product attribute ids for day, start, end and
        /// inventory-type code. CreateSelectedAttributesXml and the attribute-info handler match
        /// variant attributes against these ids.
        /// </summary>
        private readonly SportCenterSetting _spcSetting;
        private readonly ICourtInvTypeService _courtInvTypeService;
        private readonly ILocalizationService _localizationService;
        private readonly IDownloadService _downloadService;
        private readonly CatalogSettings _catalogSettings;

        /// <summary>
        /// Each injected dependency is stored in its field as given, with no checks.
        /// </summary>
        public SportFacilityEvents(ISportFacilityService spcFacilityService,
            IProductService productService,
            IProductAttributeService productAttributeService,
            IProductAttributeParser productAttributeParser,
            SportCenterSetting spcSetting,
            ICourtInvTypeService courtInvTypeService,
            ICourtScheduleService courtScheduleService,
            ILocalizationService localizationService,
            IDownloadService downloadService,
            CatalogSettings catalogSettings,
            IWebHelper webHelper)
        {
            this._sportFacilityService = spcFacilityService;
            this._webHelper = webHelper;
            this._productService = productService;
            this._productAttributeService = productAttributeService;
            this._localizationService = localizationService;
            this._spcSetting = spcSetting;
            this._courtInvTypeService = courtInvTypeService;
            this._courtScheduleService = courtScheduleService;
            this._productAttributeParser = productAttributeParser;
            this._downloadService = downloadService;
            this._catalogSettings = catalogSettings;
        }

        /// <summary>
        /// Adds plugin tabs to the admin product editor, but only while the plugin is enabled and
        /// only for products with a Company_Id. A grouped product gets the option tab. A simple
        /// product gets the schedules and rates tabs only when a facility record exists for it.
        /// Each tab loads its content by Ajax from the named route, passing the product id and a
        /// tab name.
        /// </summary>
        public void HandleEvent(TabStripCreated eventMessage)
        {
            if (eventMessage.TabStripName == "product-edit")
            {
                // The cast requires the product-edit tab strip's model to be a TabbableModel; its
                // Id is the product being edited.
                var productId = ((TabbableModel)eventMessage.Model).Id;
                var product = this._productService.GetProductById(productId);
                if (product != null && (product.Company_Id.HasValue && this._spcSetting.Enabled))
                {
                    if (product.ProductType == ProductType.GroupedProduct)
                    {
                        eventMessage.ItemFactory.Add()
                            .Text("SPC Option")
                            .Name("tab-spc-court-option")
                            .Icon("fa fa-google fa-lg fa-fw")
                            .LinkHtmlAttributes(new { title = "SPCOption" })
                            .Route("Renravia.SportCenter.SPC.Facility", new
                            {
                                Action = "ProductEditTab_SPCOption",
                                productId = productId,
                                tabName = "SPCOption",
                            })
                            .Ajax();
                    }

                    // The facility lookup runs for grouped products too, but the condition below
                    // accepts only simple products, so a grouped product never gets the schedules
                    // or rates tabs.
                    SportFacility sportFacility = this._sportFacilityService.GetFacilityByProductId(product.Id);
                    if (sportFacility != null && product.ProductType == ProductType.SimpleProduct)
                    {
                        eventMessage.ItemFactory.Add()
                            .Text("SPC Master Schedules")
                            .Name("tab-spc-court-schedules")
                            .Icon("fa fa-google fa-lg fa-fw")
                            .LinkHtmlAttributes(new { title = "SPCSchedules" })
                            .Route("Renravia.SportCenter.SPC.Facility", new
                            {
                                Action = "ProductEditTab_SPCSchedules",
                                productId = productId,
                                tabName = "SPCSchedules",
                            })
                            .Ajax();

                        eventMessage.ItemFactory.Add()
                            .Text("SPC Rates")
                            .Name("tab-spc-court-rates")
                            .Icon("fa fa-google fa-lg fa-fw")
                            .LinkHtmlAttributes(new { title = "SPCRates" })
                            .Route("Renravia.SportCenter.SPC.Facility", new
                            {
                                Action = "ProductEditTab_SPCRates",
                                productId = productId,
                                tabName = "SPCRates",
                            })
                            .Ajax();
                    }
                }
            }
        }

        /// <summary>
        /// Saves the facility data that the edit form posts under the SCPFACILITY custom property.
        /// A missing facility is seeded from the product's id and company and then inserted. An
        /// existing one is updated and, for a grouped product, its shared fields are pushed down to
        /// each child product.
        /// </summary>
        public void HandleEvent(ModelBoundEvent eventMessage)
        {
            if (!this._spcSetting.Enabled)
            {
                return;
            }

            if (eventMessage.BoundModel.CustomProperties.ContainsKey("SCPFACILITY"))
            {
                var sportFacilityModel = eventMessage.BoundModel.CustomProperties["SCPFACILITY"] as SportFacilityModel;
                var product = eventMessage.EntityModel as Product;

                var sportFacility = this._sportFacilityService.GetFacilityByProductId(sportFacilityModel.ProductId);
                // isNew is captured before ToEntity so the later branch still knows whether to
                // insert or update the same reference.
                bool isNew = (sportFacility == null);
                if (isNew)
                {
                    // Company_Id.Value requires the product to carry a company; ToEntity then lays
                    // the posted values over this seed.
                    sportFacility = new SportFacility()
                    {
                        ProductId = product.Id,
                        CompanyId = product.Company_Id.Value
                    };
                }
                // ToEntity maps the model onto the existing or seeded entity, and its return value
                // replaces the reference.
                sportFacility = sportFacilityModel.ToEntity(sportFacility);
                if (isNew)
                {
                    this._sportFacilityService.InsertFacility(sportFacility);
                }
                else
                {
                    this._sportFacilityService.UpdateFacility(sportFacility);

                    // Children are only updated on this update path, so the first save of a
                    // grouped product creates its own facility without touching its children.
                    if (product.ProductType == ProductType.GroupedProduct)
                    {
                        // PageSize of Int32.MaxValue with ShowHidden fetches every child of this
                        // grouped product in one page, hidden ones included.
                        var ctx = new ProductSearchContext()
                        {
                            ParentGroupedProductId = product.Id,
                            PageSize = Int32.MaxValue,
                            ShowHidden = true
                        };

                        var simpleProducts = this._productService.SearchProducts(ctx);
                        // courtType keeps the parent facility, because sportFacility is reassigned
                        // for each child inside the loop.
                        var courtType = sportFacility;
                        CourtInvType invType = null;
                        if (simpleProducts.Count > 0)
                        {
                            foreach (var item in simpleProducts)
                            {
                                sportFacility = this._sportFacilityService.GetFacilityByProductId(item.Id);
                                if (sportFacility == null)
                                {
                                    // A child without a facility becomes a Court facility that
                                    // takes the parent's court type. Existing child facilities
                                    // keep their own type and only get the shared fields
                                    // overwritten.
                                    sportFacility = new SportFacility()
                                    {
                                        ProductId = item.Id,
                                        FacilityType = FacilityType.Court,
                                        CourtType = courtType.CourtType
                                    };
                                    // Company, phone, street, time zone, area, city and operating
                                    // hours are copied the same way in both branches, so after a
                                    // save each child mirrors the parent on these fields.
                                    sportFacility.CompanyId = courtType.CompanyId;
                                    sportFacility.Phone = courtType.Phone;
                                    sportFacility.Street = courtType.Street;
                                    sportFacility.TimezoneId = courtType.TimezoneId;
                                    sportFacility.AreaId = courtType.AreaId;
                                    sportFacility.CityId = courtType.CityId;
                                    sportFacility.Operation_Start = courtType.Operation_Start;
                                    sportFacility.Operation_End = courtType.Operation_End;
                                    this._sportFacilityService.InsertFacility(sportFacility);
                                }
                                else
                                {
                                    sportFacility.CompanyId = courtType.CompanyId;
                                    sportFacility.Phone = courtType.Phone;
                                    sportFacility.Street = courtType.Street;
                                    sportFacility.TimezoneId = courtType.TimezoneId;
                                    sportFacility.AreaId = courtType.AreaId;
                                    sportFacility.CityId = courtType.CityId;
                                    sportFacility.Operation_Start = courtType.Operation_Start;
                                    sportFacility.Operation_End = courtType.Operation_End;
                                    this._sportFacilityService.UpdateFacility(sportFacility);

                                }

                                // An inventory type is created only for children that have none;
                                // existing ones are left as they are.
                                invType = this._courtInvTypeService.GetInvTypeByProductId(item.Id);
                                if (invType == null)
                                {
                                    // item.Company_Id.Value requires each child product to carry a
                                    // company of its own.
                                    invType = new CourtInvType()
                                    {
                                        ProductId = item.Id,
                                        CompanyId = item.Company_Id.Value
                                    };
                                    // The type is inserted empty, then filled with the child
                                    // facility's default schedule for that product and saved
                                    // again.
                                    this._courtInvTypeService.InsertInvType(invType);
                                    invType.Items.AddRange(sportFacility.BuildScheduleDefault(item));
                                    this._courtInvTypeService.UpdateInvType(invType);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors a newly inserted schedule as an attribute combination on its product, but only
        /// for simple products. The rate is the first schedule rate matching both the inventory
        /// item and the day; with no match the combination gets a null price and the code's rate
        /// part is 0. If building the XML adds any warning, nothing is written.
        /// </summary>
        public void HandleEvent(EntityInserted<CourtSchedule> eventMessage)
        {
            var schedule = eventMessage.Entity;
            var product = this._productService.GetProductById(schedule.ProductId);
            if (product.ProductType == ProductType.SimpleProduct)
            {
                List<string> warnings = new List<string>();
                // The day match compares the whole DayProductVariantValue, so the rate must carry
                // the same value and not just the same date parts.
                CourtSchedulePrice scheduleRate = this._courtScheduleService.GetAllScheduleRates().FirstOrDefault(o => o.InvTypeItem_Id == schedule.InvTypeItem_Id && o.DayProductVariantValue == schedule.DayProductVariantValue);
                var variantAttributes = this._productAttributeService.GetProductVariantAttributesByProductId(product.Id);
                var attrXml = CreateSelectedAttributesXml(product, variantAttributes, schedule, scheduleRate, warnings);

                if (warnings.Count == 0)
                {
                    ProductVariantAttributeCombination combination = null;
                    // A schedule that already points at a combination has that combination
                    // rewritten in place. If it has no id, or the id no longer resolves, a new
                    // combination is created.
                    if (schedule.ProductVariantCombinationId.HasValue)
                    {
                        combination = this._productAttributeService.GetProductVariantAttributeCombinationById(schedule.ProductVariantCombinationId.Value);
                    }

                    if (combination != null)
                    {
                        combination.AttributesXml = attrXml;
                        combination.Price = scheduleRate?.Price;
                        this._productAttributeService.UpdateProductVariantAttributeCombination(combination);
                    }
                    else
                    {
                        // New combinations start active with a stock of one and allow out-of-stock
                        // orders.
                        combination = new ProductVariantAttributeCombination
                        {
                            ProductId = product.Id,
                            Price = scheduleRate?.Price,
                            IsActive = true,
                            StockQuantity = 1,
                            AllowOutOfStockOrders = true,
                            AttributesXml = attrXml,
                        };
                        this._productAttributeService.InsertProductVariantAttributeCombination(combination);

                        // Storing the new combination's Id on the schedule lets later updates
                        // rewrite this combination instead of adding another.
                        schedule.ProductVariantCombinationId = combination.Id;
                        this._courtScheduleService.UpdateSchedule(schedule, false);
                    }

                    // Runs after either branch so the product's lowest combination price reflects
                    // the new or changed price.
                    _productService.UpdateLowestAttributeCombinationPriceProperty(product);
                }
            }
        }

        /// <summary>
        /// Deleting a schedule causes no change in this consumer.
        /// </summary>
        public void HandleEvent(EntityDeleted<CourtSchedule> eventMessage)
        {
        }

        /// <summary>
        /// Repeats the insert handler's steps after any schedule change: the attribute XML and
        /// price are rebuilt from the schedule's current day, inventory item and matching rate, and
        /// the linked combination is rewritten or, if missing, created and linked.
        /// </summary>
        public void HandleEvent(EntityUpdated<CourtSchedule> eventMessage)
        {
            var schedule = eventMessage.Entity;
            var product = this._productService.GetProductById(schedule.ProductId);
            if (product.ProductType == ProductType.SimpleProduct)
            {
                List<string> warnings = new List<string>();
                CourtSchedulePrice scheduleRate = this._courtScheduleService.GetAllScheduleRates().FirstOrDefault(o => o.InvTypeItem_Id == schedule.InvTypeItem_Id && o.DayProductVariantValue == schedule.DayProductVariantValue);
                var variantAttributes = this._productAttributeService.GetProductVariantAttributesByProductId(product.Id);
                var attrXml = CreateSelectedAttributesXml(product, variantAttributes, schedule, scheduleRate, warnings);

                if (warnings.Count == 0)
                {
                    ProductVariantAttributeCombination combination = null;
                    if (schedule.ProductVariantCombinationId.HasValue)
                    {
                        combination = this._productAttributeService.GetProductVariantAttributeCombinationById(schedule.ProductVariantCombinationId.Value);
                    }
                    // Rewriting both XML and price means a changed day or rate replaces the old
                    // values on the same combination row.
                    if (combination != null)
                    {
                        combination.AttributesXml = attrXml;
                        combination.Price = scheduleRate?.Price;
                        this._productAttributeService.UpdateProductVariantAttributeCombination(combination);
                    }
                    else
                    {
                        combination = new ProductVariantAttributeCombination
                        {
                            ProductId = product.Id,
                            Price = scheduleRate?.Price,
                            IsActive = true,
                            StockQuantity = 1,
                            AllowOutOfStockOrders = true,
                            AttributesXml = attrXml,
                        };
                        this._productAttributeService.InsertProductVariantAttributeCombination(combination);

                        schedule.ProductVariantCombinationId = combination.Id;
                        this._courtScheduleService.UpdateSchedule(schedule, false);
                    }
                    // Recomputed on every successful update so a price change shows up in the
                    // product's lowest combination price.
                    _productService.UpdateLowestAttributeCombinationPriceProperty(product);
                }
            }
        }

        /// <summary>
        /// Builds the attribute XML by composing the form fields a product page would post and
        /// handing them to the shared parser. Each of the four configured attributes must be
        /// present among the product's variant attributes, since each one's ids are read to build a
        /// field name.
        /// </summary>
        private string CreateSelectedAttributesXml(Product product, IList<ProductVariantAttribute> variantAttributes, CourtSchedule schedule, CourtSchedulePrice scheduleRate, List<string> warnings)
        {
            ProductVariantAttribute productAttributeDay = variantAttributes.FirstOrDefault(o => o.ProductAttributeId == this._spcSetting.ProdAttrId_Day);
            ProductVariantAttribute productAttributeInId = variantAttributes.FirstOrDefault(o => o.ProductAttributeId == this._spcSetting.ProdAttrId_Start);
            ProductVariantAttribute productAttributeOutId = variantAttributes.FirstOrDefault(o => o.ProductAttributeId == this._spcSetting.ProdAttrId_End);
            ProductVariantAttribute productAttributeInvTypeCode = variantAttributes.FirstOrDefault(o => o.ProductAttributeId == this._spcSetting.ProdAttrId_InvTypeCode);

            // Field names follow
            // product_attribute_{productId}_0_{attributeId}_{variantAttributeId}; the day
            // attribute gets _day, _month and _year fields. For product 7, attribute 3 and variant
            // attribute 20, the fields are product_attribute_7_0_3_20_day and so on, holding
            // values such as 5, 11 and 2024. Start and end get empty values. The code is
            // item:schedule:rate, e.g. 12:345:6, or 12:345:0 when no rate matched.
            var attributeForm = new NameValueCollection
            {
                { string.Format("product_attribute_{0}_0_{1}_{2}_day", product.Id, productAttributeDay.ProductAttributeId, productAttributeDay.Id), schedule.DayProductVariantValue.Day.ToString() },
                { string.Format("product_attribute_{0}_0_{1}_{2}_month", product.Id, productAttributeDay.ProductAttributeId, productAttributeDay.Id), schedule.DayProductVariantValue.Month.ToString() },
                { string.Format("product_attribute_{0}_0_{1}_{2}_year", product.Id, productAttributeDay.ProductAttributeId, productAttributeDay.Id), schedule.DayProductVariantValue.Year.ToString() },
                { string.Format("product_attribute_{0}_0_{1}_{2}", product.Id, productAttributeInId.ProductAttributeId, productAttributeInId.Id), "" },
                { string.Format("product_attribute_{0}_0_{1}_{2}", product.Id, productAttributeOutId.ProductAttributeId, productAttributeOutId.Id), "" },
                { string.Format("product_attribute_{0}_0_{1}_{2}", product.Id, productAttributeInvTypeCode.ProductAttributeId, productAttributeInvTypeCode.Id), string.Format("{0}:{1}:{2}", schedule.InvTypeItem_Id, schedule.Id, scheduleRate?.Id ?? 0) },
            };

            // Parser warnings go into the caller's list, which the handlers check before saving
            // anything.
            return attributeForm.CreateSelectedAttributesXml(
                product.Id, variantAttributes,
                this._productAttributeParser,
                this._localizationService,
                this._downloadService,
                this._catalogSettings,
                null,
                warnings);
        }

        public void HandleEvent(ModifyPriceEvent eventMessage)
        {
        }

        public void HandleEvent(EntityUpdated<Product> eventMessage)
        {
        }

        public void HandleEvent(EntityInserted<Product> eventMessage)
        {
        }

        public void HandleEvent(EntityDeleted<Product> eventMessage)
        {
        }

        /// <summary>
        /// Adds start and end times to the description of the inventory-type-code attribute by
        /// parsing the code written in CreateSelectedAttributesXml. The schedule id alone loads the
        /// schedule; its product's schedules starting from its start time up to 59 minutes later
        /// are then fetched, indexed by its day, and the entry with the same id supplies the times.
        /// </summary>
        public void HandleEvent(ModifyAttributeInfoEvent eventMessage)
        {
            if (eventMessage.Pva.ProductAttributeId == this._spcSetting.ProdAttrId_InvTypeCode
                && eventMessage.PvaValue.HasValue())
            {
                // Splitting on colons gives the item, schedule and rate ids in that order;
                // 12:345:6 yields 12, 345 and 6, and each part must parse as an integer.
                var strInvTypes = eventMessage.PvaValue.Split(":".ToCharArray());
                var invTypeId = int.Parse(strInvTypes[0]);
                var scheduleId = int.Parse(strInvTypes[1]);
                var rateId = int.Parse(strInvTypes[2]);
                var schedule = this._courtScheduleService.GetSchedule(scheduleId);
                if (schedule != null)
                {
                    var date = this._sportFacilityService.GetFacilityByProductId(schedule.ProductId).DateTimeNow();
                    var schedules = this._courtScheduleService.GetSchedules(schedule.ProductId, schedule.StartProductVariantValue, schedule.StartProductVariantValue.AddMinutes(59), null, null);
                    // The result is indexed by the schedule's DayProductVariantValue, so that
                    // value must be a key in the returned set.
                    var currentSchedule = schedules[schedule.DayProductVariantValue].FirstOrDefault(o => o.Id == schedule.Id);
                    if (currentSchedule != null)
                    {
                        // Times use the 24-hour HH:mm pattern with escaped colons and HTML line
                        // breaks, e.g. Start: 09:00 <br />End: 10:00<br />.
                        eventMessage.AllProductAttributeInfos.AppendFormat("Start: {0:HH\\:mm} <br />End: {1:HH\\:mm}<br />", currentSchedule.StartProductVariantValue, currentSchedule.EndProductVariantValue);
                    }
                }
            }
        }

        /// <summary>
        /// Only the _Attributes_Court view gets data: the facility's current date-time from
        /// DateTimeNow is stored under CourtDateNow_ plus the product id. Every other view name is
        /// ignored.
        /// </summary>
        public void HandleEvent(ViewDataAppend eventMessage)
        {
            var viewName = eventMessage.ViewName;
            switch (viewName)
            {
                case "_Attributes_Court":
                    {
                        var facility = this._sportFacilityService.GetFacilityByProductId(eventMessage.ProductId);
                        // Putting the product id in the key, e.g. CourtDateNow_42, keeps values
                        // apart when several court products render on one page.
                        eventMessage.AddViewData("CourtDateNow_" + eventMessage.ProductId, facility.DateTimeNow());
                    }
                    break;

                default:
                    break;
            }
        }
    }

}
