/*
 * Serves the admin side of a sport facility that is linked to a catalog product. It renders three
 * product-edit tabs: facility options, schedules and rates. It also answers Telerik grid requests
 * for two grids. The master schedule grid lists the product's inventory type items, and the weekly
 * grid shows schedules and rates per day. A bulk form updates many schedules at once. Every action
 * first checks the ManageCatalog permission. Each grid insert, update or delete calls the matching
 * list action, so the grid gets fresh data. The weekly grid stores each day in properties named
 * D1_ to D7_ through reflection, and ScheduleRateUpdate reads the same names back, so both methods
 * depend on that naming.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Telerik.Web.Mvc;
using SmartStore.Core.Domain.Orders;
using SmartStore.Services.Orders;
using SmartStore.Web.Framework.Controllers;
using SmartStore.Services.Localization;
using SmartStore.Services.Messages;
using SmartStore.Core.Domain.Common;
using SmartStore.Services.Stores;
using SmartStore;
using SmartStore.Utilities;
using SmartStore.Services;
using SmartStore.Core.Domain.Directory;
using SmartStore.Services.Directory;
using SmartStore.Web.Framework;
using SmartStore.Services.Shipping;
using SmartStore.Services.Customers;
using SmartStore.Services.Media;
using System.Text;
using SmartStore.Services.Configuration;
using SmartStore.Core.Domain.Tasks;
using SmartStore.Core.Domain.Customers;
using SmartStore.Core.Data;
using SmartStore.Services.Catalog;
using SmartStore.Core.Domain.Media;
using SmartStore.Web.Framework.UI;
using SmartStore.Collections;
using SmartStore.Services.Security;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Services.Seo;
using System.Web;
using SmartStore.Core.Logging;
using Renravia.SportCenter.Models;
using Renravia.SportCenter.Services;
using Renravia.SportCenter.Domain;
using Renravia.SportCenter.Helpers;

namespace Renravia.SportCenter.Controllers
{
    /// <summary>
    /// The attribute limits every action here to admin users; the permission checks inside each
    /// action narrow that to users who may manage the catalog.
    /// </summary>
    [AdminAuthorize]
    public class FacilityController : PluginControllerBase
    {
        /// <summary>
        /// Loads the facility record for a product; its DateTimeNow gives the facility's current
        /// time, which the rate tab and the weekly grid use.
        /// </summary>
        private readonly ISportFacilityService _spcFacilityService;
        /// <summary>
        /// Loads and saves the inventory type of a product, whose Items are the master time slots
        /// shown as grid rows.
        /// </summary>
        private readonly ICourtInvTypeService _courtInvTypeService;
        /// <summary>
        /// Reads and writes the per-day schedules and prices that fill the weekly grid and that the
        /// bulk form changes.
        /// </summary>
        private readonly ICourtScheduleService _courtScheduleService;
        private readonly IProductService _productService;
        private readonly AdminAreaSettings _adminAreaSettings;
        private readonly ICommonServices _services;
        private readonly ISettingService _settingService;
        private readonly IProductAttributeService _productAttributeService;
        private readonly ISpecificationAttributeService _specificationAttributeService;
        private readonly ICountryService _countryService;
        private readonly IPermissionService _permissionService;
        private readonly ILocalizationService _localizationService;
        /// <summary>
        /// Holds the specification attribute ids for city and area, the product attribute ids for
        /// day, start and end, and the booking interval in minutes.
        /// </summary>
        private readonly SportCenterSetting _sportCenterSetting;

        public FacilityController(
            SportCenterSetting sportCenterSetting,
            ISettingService settingService,
            IProductService productService,
            IPermissionService permissionService,
            IProductAttributeService productAttributeService,
            ISpecificationAttributeService specificationAttributeService,
            AdminAreaSettings adminAreaSettings,
            ILocalizationService localizationService,
            ICountryService countryService,
            ISportFacilityService spcFacilityService,
            ICourtInvTypeService courtInvTypeService,
            ICourtScheduleService courtScheduleService,
            ICommonServices services)
        {
            _settingService = settingService;
            _sportCenterSetting = sportCenterSetting;
            _productService= productService;
            _productAttributeService = productAttributeService;
            _adminAreaSettings = adminAreaSettings;
            _services = services;
            _spcFacilityService = spcFacilityService;
            _permissionService = permissionService;
            _specificationAttributeService = specificationAttributeService;
            _countryService = countryService;
            _localizationService = localizationService;
            _courtInvTypeService = courtInvTypeService;
            _courtScheduleService = courtScheduleService;
        }        

        /// <summary>
        /// Plugin configuration child action; it only renders the default view.
        /// </summary>
        [AdminAuthorize]
        [ChildActionOnly]
        public ActionResult Configure()
        {           
            return View();
        }

        /// <summary>
        /// Builds the model for the rates tab. BulkUpdate gets the product id and facility id so
        /// the bulk form can post them back. NowCourt is the facility's current time, and
        /// AvailSchedules fills the slot picker. The code uses the facility without a null check,
        /// so the product must already have a facility.
        /// </summary>
        public ActionResult ProductEditTab_SPCRates(int productId, string tabName, string viewPath = null)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCatalog))
                return Content("Error while loading template: Access denied.");

            var entity = _spcFacilityService.GetFacilityByProductId(productId);
            var model = entity.ToModel();
            model.BulkUpdate = new BulkUpdateScheduleModel
            {
                ProductId = productId,
                SpcFacilityId = entity.Id
            };
            model.NowCourt = entity.DateTimeNow();
            model.AvailSchedules = _courtInvTypeService.GetInvTypeByProductId(productId).Items.Select(o =>
            {
                // Each inventory type item becomes one option, with its Start and End as text and
                // its id as value; for example 08:00 and 09:30 give the text "08:00 - 09:30".
                return new SelectListItem
                {
                    Text = string.Format("{0:hh\\:mm} - {1:hh\\:mm}", o.Start, o.End),
                    Value = o.Id.ToString()
                };
            }).ToList();

           // The "All Schedules" entry goes in at index 0 so it shows first; its value "0" marks
           // that no single slot is chosen.
           model.AvailSchedules.Insert(0, new SelectListItem { Value = "0", Text = "All Schedules" });
            

            // A null or empty viewPath falls back to a name built from the tab, so tabName
            // "SPCRates" gives "_CreateOrUpdate.SPCRates".
            return PartialView(viewPath.NullEmpty() ?? "_CreateOrUpdate." + tabName, model);
        }

        /// <summary>
        /// Renders the schedules tab from the facility model alone; the grids inside load their
        /// data through separate requests.
        /// </summary>
        public ActionResult ProductEditTab_SPCSchedules(int productId, string tabName, string viewPath = null)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCatalog))
                return Content("Error while loading template: Access denied.");

            var entity = _spcFacilityService.GetFacilityByProductId(productId);
            var model = entity.ToModel();

            return PartialView(viewPath.NullEmpty() ?? "_CreateOrUpdate." + tabName, model);
        }

        /// <summary>
        /// Unlike the other tabs, this one also works when the product has no facility yet. It then
        /// starts a blank model that carries only the product id, so a later save can link the
        /// facility.
        /// </summary>
        public ActionResult ProductEditTab_SPCOption(int productId, string tabName, string viewPath = null)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCatalog))
                return Content("Error while loading template: Access denied.");

            var entity = _spcFacilityService.GetFacilityByProductId(productId);
            SportFacilityModel model;
            if (entity != null)
            {
                model = entity.ToModel();
            }
            else
            {
                model = new SportFacilityModel();
                model.ProductId = productId;
            }
            // The country list starts with a localized placeholder whose value is "0". Each
            // country's value is its two-letter ISO code, and the country that matches
            // model.CountryCode is preselected.
            model.AvailableCountries = new List<SelectListItem>();
            model.AvailableCountries.Add(new SelectListItem
            {
                Text = _localizationService.GetResource("Admin.Address.SelectCountry"),
                Value = "0"
            });
            foreach (var c in _countryService.GetAllCountries(false))
                model.AvailableCountries.Add(new SelectListItem
                {
                    Text = c.Name,
                    Value = c.TwoLetterIsoCode,
                    Selected = c.TwoLetterIsoCode == model.CountryCode
                });
            // City choices are the options of the specification attribute whose id is set in the
            // settings. An option is selected when its id equals model.CityId.
            model.Cities = _specificationAttributeService.GetSpecificationAttributeById(_sportCenterSetting.SpecAttrId_City)
                .SpecificationAttributeOptions.Select(o =>
                {
                    return new SelectListItem
                    {
                        Text = o.Name,
                        Value = o.Id.ToString(),
                        Selected = o.Id == model.CityId
                    };
                }).ToList();

            // Area choices come the same way from the area specification attribute, and
            // model.AreaId picks the selected option.
            model.Areas = _specificationAttributeService.GetSpecificationAttributeById(_sportCenterSetting.SpecAttrId_Area)
                .SpecificationAttributeOptions.Select(o =>
                {
                    return new SelectListItem
                    {
                        Text = o.Name,
                        Value = o.Id.ToString(),
                        Selected = o.Id == model.AreaId
                    };
                }).ToList();
            // The view name follows the same rule as the other tabs: viewPath if given, otherwise
            // "_CreateOrUpdate." plus tabName.
            var result = PartialView(viewPath.NullEmpty() ?? "_CreateOrUpdate." + tabName, model);
            // The prefix renders field names like CustomProperties[SCPFACILITY].CityId, so these
            // inputs post back as a named custom property inside the product edit form.
            result.ViewData.TemplateInfo = new TemplateInfo { HtmlFieldPrefix = "CustomProperties[SCPFACILITY]" };
            return result;
        }

        /// <summary>
        /// Returns all inventory type items of the product, sorted by OrderIndex, as a grid model
        /// in JSON. Total is the full item count, and the paging in command is not applied.
        /// </summary>
        [HttpPost, GridAction(EnableCustomBinding = true)]
        public ActionResult MasterScheduleList(GridCommand command, int productId, int spcFacId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCatalog))
                return AccessDeniedView();

            var entity = _spcFacilityService.GetFacilityByProductId(productId);

            var items = _courtInvTypeService.GetInvTypeByProductId(productId).Items.OrderBy(o => o.OrderIndex).ToList();
            
            var model = new GridModel<SportFacilityModel.CourtInvTypeItemModel>
            {
                Data = items.Select(x => x.ToModel()),
                Total = items.Count
            };

            return new JsonResult
            {
                Data 
                    = model                                        
            };
        }

        /// <summary>
        /// Turns the posted grid row into an entity and appends it to the product's item
        /// collection. It saves through UpdateInvType on the parent, not through a separate insert,
        /// and then returns the refreshed list.
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult MasterScheduleInsert(GridCommand command, SportFacilityModel.CourtInvTypeItemModel model, int productId, int spcFacId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCatalog))
                return AccessDeniedView();

            var entity = _spcFacilityService.GetFacilityByProductId(productId);
            var spcProd = _courtInvTypeService.GetInvTypeByProductId(productId);
            spcProd.Items.Add(model.ToEntity());
            _courtInvTypeService.UpdateInvType(spcProd);

            return MasterScheduleList(command, productId,  spcFacId );
        }

        /// <summary>
        /// The item is searched only among this product's items, so an id from another product
        /// finds nothing and raises "Invalid schedule".
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult MasterScheduleDelete(GridCommand command, SportFacilityModel.CourtInvTypeItemModel model, int productId, int spcFacId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCatalog))
                return AccessDeniedView();

            var entity = _spcFacilityService.GetFacilityByProductId(productId);

            var spcProdItem = _courtInvTypeService.GetInvTypeByProductId(productId).Items.FirstOrDefault(o => o.Id == model.Id);
            if (spcProdItem == null)
                throw new ArgumentException("Invalid schedule");

            _courtInvTypeService.DeleteInvTypeItem(spcProdItem);

            return MasterScheduleList(command, productId, spcFacId);
        }

        /// <summary>
        /// Only Price and AvailStatus are copied from the posted row; the other fields of an
        /// existing item keep their stored values.
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult MasterScheduleUpdate(GridCommand command, SportFacilityModel.CourtInvTypeItemModel model, int productId, int spcFacId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCatalog))
                return AccessDeniedView();

            var entity = _spcFacilityService.GetFacilityByProductId(productId);

            var spcProdItem = _courtInvTypeService.GetInvTypeByProductId(productId).Items.FirstOrDefault(o => o.Id == model.Id);
            if (spcProdItem == null)
                throw new ArgumentException("Invalid schedule");


            spcProdItem.Price = model.Price;
            // The posted status is converted to the AvailStatus enum before it is saved.
            spcProdItem.AvailStatus = model.AvailStatus.Convert<AvailStatus >();
            _courtInvTypeService.UpdateInvTypeItem(spcProdItem);

            return MasterScheduleList(command, productId, spcFacId);
        }

        /// <summary>
        /// Schedule and rates
        /// </summary>
        [HttpPost, GridAction(EnableCustomBinding = true)]
        public ActionResult ScheduleRateList(GridCommand command, int productId, int spcFacId, string start=null)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCatalog))
                return AccessDeniedView();

            var entity = _spcFacilityService.GetFacilityByProductId(productId);
            var now = entity.DateTimeNow();
            DateTime fromInit, toInit;
            
            // Due it is used the scroll paging 
            if (start.HasValue())
            {
                 // A posted start value moves the grid to another day. DateTime.Parse uses the
                 // current culture and throws FormatException on text it cannot read.
                 fromInit = DateTime.Parse(start);
                // Set a Normal start hour
                fromInit = fromInit.Add(now.TimeOfDay);
                 // The booking interval pushes the window forward. For example, a start day with a
                 // current time of 14:20 and a 30-minute interval gives fromInit 14:50 on that day
                 // and toInit 15:49.
                 fromInit = fromInit.AddMinutes(_sportCenterSetting.IntervalBookingTimeInMinutes);
                 toInit = fromInit.AddMinutes(59);
            }else
            {
                 // With no start value the window is built from the facility's current time: now
                 // plus the interval, then 59 minutes more.
                 fromInit = now.AddMinutes(_sportCenterSetting.IntervalBookingTimeInMinutes);
                 toInit = fromInit.AddMinutes(59);
            }

            var product = _productService.GetProductById(productId);
            var spcProd = _courtInvTypeService.GetInvTypeByProductId(productId);

            var items = spcProd.Items.OrderBy(o => o.OrderIndex).ToList();
            // Schedules and rates are loaded for the same window and days, so the lookup into
            // schedulesRate below can use the same day key as schedules.
            var schedules = _courtScheduleService.GetSchedules(product, entity, fromInit, toInit, fromInit.Date, fromInit.Date.AddDays(6));
            var schedulesRate = _courtScheduleService.GetScheduleRates(product, entity, fromInit, toInit, fromInit.Date , fromInit.Date.AddDays(6));

            var newList = new List<CourtScheduleRateModel>();
            // indexMore is the column number n in the D{n}_ property names and starts at 1.
            int indexMore = 1;

            foreach (var msch in items)
            {
                // Looking up the row first means a repeated item id reuses its row instead of
                // adding a second one.
                var exists = newList.FirstOrDefault(o => o.InvTypeItemId == msch.Id);
                if (exists == null)
                {
                    exists = new CourtScheduleRateModel
                    {
                        InvTypeItemId = msch.Id,
                        Id= msch.Id
                    };
                    newList.Add(exists);
                }
                
               // The column counter is reset for each row, so column n always stands for the nth
               // day key of schedules in every row.
               indexMore = 1;
                foreach (var sch in schedules)
                {
                    // Every day column gets its label, formatted like "Mar 05/2024", whether or
                    // not the item has a schedule that day. The model must have a D{n}_ property
                    // for each day key returned.
                    exists.GetType().GetFieldOrProperty("D" + indexMore + "_Day", true).SetValue(exists, sch.Key.Date.ToString("MMM dd/yyyy"));

                    var schItem = sch.Value.FirstOrDefault(o => o.InvTypeItem_Id == msch.Id);
                    // With no schedule for this item on this day, the column is marked read-only,
                    // and its status and price are cleared.
                    if (schItem == null)
                    {
                        // Set as Disable
                        exists.GetType().GetFieldOrProperty("D" + indexMore + "_CanUpdate", true).SetValue(exists, false);
                        exists.GetType().GetFieldOrProperty("D" + indexMore + "_Status", true).SetValue(exists, null);
                        exists.GetType().GetFieldOrProperty("D" + indexMore + "_Price", true).SetValue(exists, null);
                        // The counter moves on in both branches, which keeps each later day in its
                        // own column.
                        indexMore++;
                    }
                    else
                    {
                        // First throws if the day key is missing from schedulesRate or has no rate
                        // for this item. So every scheduled item must also have a rate for that
                        // day.
                        var rate = schedulesRate[sch.Key].First(o => o.InvTypeItem_Id == msch.Id);

                        exists.GetType().GetFieldOrProperty("D" + indexMore + "_CanUpdate", true).SetValue(exists, true);                        
                        exists.GetType().GetFieldOrProperty("D" + indexMore + "_Price", true).SetValue(exists, rate.Price);
                        // The rate and schedule ids are kept in the row so ScheduleRateUpdate can
                        // reload and change those same records.
                        exists.GetType().GetFieldOrProperty("D" + indexMore + "_Rate_Id", true).SetValue(exists, rate.Id);
                        exists.GetType().GetFieldOrProperty("D" + indexMore + "_Schedule_Id", true).SetValue(exists, schItem.Id);

                        exists.GetType().GetFieldOrProperty("D" + indexMore + "_Status", true).SetValue(exists, schItem.AvailStatus);
                        // The visible slot text uses 24-hour HH:mm times, for example "18:00 -
                        // 19:00"; the raw start and end values are stored next to it for posting
                        // back.
                        exists.GetType().GetFieldOrProperty("D" + indexMore + "_Schedules", true).SetValue(exists, string.Format("{0} - {1}", schItem.StartProductVariantValue.ToString("HH:mm"), schItem.EndProductVariantValue.ToString("HH:mm")));
                        exists.GetType().GetFieldOrProperty("D" + indexMore + "_Start", true).SetValue(exists, schItem.StartProductVariantValue);
                        exists.GetType().GetFieldOrProperty("D" + indexMore + "_End", true).SetValue(exists, schItem.EndProductVariantValue);
                        indexMore++;
                    }

                }
            }
            // Total counts the items, which matches the number of rows in newList.
            var model = new GridModel<CourtScheduleRateModel>
            {
                Data = newList,
                Total = items.Count
            };

            return new JsonResult
            {
                Data
                    = model
            };
        }

        /// <summary>
        /// A row's Id is the inventory type item id, so this deletes the whole master slot, not
        /// only one day's rate, and then returns the master list.
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult ScheduleRateDelete(GridCommand command, SportFacilityModel.CourtInvTypeItemModel model, int productId, int spcFacId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCatalog))
                return AccessDeniedView();

            var entity = _spcFacilityService.GetFacilityByProductId(productId);

            var spcProdItem = _courtInvTypeService.GetInvTypeByProductId(productId).Items.FirstOrDefault(o => o.Id == model.Id);
            if (spcProdItem == null)
                throw new ArgumentException("Invalid schedule");

            _courtInvTypeService.DeleteInvTypeItem(spcProdItem);

            return MasterScheduleList(command, productId, spcFacId);
        }

        /// <summary>
        /// Writes back one posted row of the weekly grid, looping over day columns D1 to D7. For
        /// each column marked updatable, it inserts or updates the day's rate and schedule, then
        /// returns the grid for the same start.
        /// </summary>
        [GridAction(EnableCustomBinding = true)]
        public ActionResult ScheduleRateUpdate(GridCommand command, CourtScheduleRateModel model, int productId, int spcFacId, string start = null)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCatalog))
                return AccessDeniedView();

            var now = _spcFacilityService.GetFacilityByProductId(productId).DateTimeNow();

            var spcProd = _courtInvTypeService.GetInvTypeByProductId(productId);

            // The slot found by InvTypeItemId supplies the item id and product id for any new rate
            // or schedule built below.
            var spcProdItem = spcProd.Items.FirstOrDefault(o => o.Id == model.InvTypeItemId);

            string key=string.Empty;
            DateTime day, sch_start, sch_end;
            int schRate_Id, schedule_Id;
            decimal price;
            AvailStatus status;
            CourtSchedule currentSchedule;
            CourtSchedulePrice currentSchedulRate;

            for (int i = 1; i <=7; i++)
            {
                key = "D" + i;
                // These reads run before the CanUpdate check, so the parses and casts need every
                // one of the seven columns to carry a value.
                day = DateTime.Parse(model.GetType().GetFieldOrProperty(key+"_Day", true).GetValue(model).ToString());
                schRate_Id =(int) model.GetType().GetFieldOrProperty(key+"_Rate_Id", true).GetValue(model);
                schedule_Id = (int)model.GetType().GetFieldOrProperty(key +"_Schedule_Id", true).GetValue(model);
                price = (decimal)model.GetType().GetFieldOrProperty(key + "_Price", true).GetValue(model);
                sch_start = DateTime.Parse(model.GetType().GetFieldOrProperty(key + "_Start", true).GetValue(model).ToString());
                sch_end = DateTime.Parse(model.GetType().GetFieldOrProperty(key + "_End", true).GetValue(model).ToString());
                // The status is read back as text and converted to the AvailStatus enum.
                status = model.GetType().GetFieldOrProperty(key+"_Status", true).GetValue(model).ToString().Convert<AvailStatus>();
                // Only columns that ScheduleRateList marked updatable, meaning the item had a
                // schedule that day, are written.
                if ((bool)model.GetType().GetFieldOrProperty(key + "_CanUpdate", true).GetValue(model))
                {
                    // Both records are loaded by their posted ids; an id of 0 means the record
                    // does not exist yet, and the branches below handle that.
                    currentSchedule = _courtScheduleService.GetSchedule(schedule_Id);
                    currentSchedulRate = _courtScheduleService.GetScheduleRate(schRate_Id);

                    // Rate
                    if (schRate_Id == 0)
                    {
                        // Insert
                        currentSchedulRate = new CourtSchedulePrice
                        {
                            DayProductVariantId = _sportCenterSetting.ProdAttrId_Day,
                            DayProductVariantValue = day,
                            InvTypeItem_Id = spcProdItem.Id,
                            ProductId = spcProdItem.CourtInventory.ProductId,
                            Price = price
                        };
                        // A missing rate is created for this day, with the configured day
                        // attribute id, the slot, the slot's product and the posted price.
                        _courtScheduleService.InsertPrice(currentSchedulRate, true);
                    }
                    else if (currentSchedule == null || currentSchedule.IsCanModify())
                    {
                        // An existing rate gets the new price only when there is no schedule or
                        // the schedule's IsCanModify allows it; otherwise it is left unchanged.
                        currentSchedulRate.Price = price;
                        _courtScheduleService.UpdatePrice(currentSchedulRate, true);
                    }


                    // Schedule
                    if (schedule_Id == 0)
                    {
                        // A new schedule copies its price from currentSchedulRate, which at this
                        // point is the newly inserted rate or the one loaded above. The rate's
                        // price is unchanged when IsCanModify blocked the update.
                        currentSchedule = new CourtSchedule {
                            AvailStatus = status,
                            InvTypeItem_Id = spcProdItem.Id,
                            ProductId = spcProdItem.CourtInventory.ProductId,
                            DayProductVariantId = _sportCenterSetting.ProdAttrId_Day,
                            DayProductVariantValue = day,
                            StartProductVariantId = _sportCenterSetting.ProdAttrId_Start,
                            StartProductVariantValue = sch_start,
                            EndProductVariantId = _sportCenterSetting.ProdAttrId_End,
                            EndProductVariantValue = sch_end,
                            Price =  currentSchedulRate.Price
                        };
                        _courtScheduleService.InsertSchedule(currentSchedule, true);
                    }
                    else if (currentSchedule.IsCanModify())
                    {
                        // An editable schedule takes the rate's current price together with the
                        // posted status, start and end.
                        currentSchedule.Price = currentSchedulRate.Price;
                        currentSchedule.AvailStatus = status;
                        currentSchedule.StartProductVariantValue = sch_start;
                        currentSchedule.EndProductVariantValue = sch_end;
                        _courtScheduleService.UpdateSchedule(currentSchedule, true);
                    }
                }              
            }
            // The posted start is passed on, so the grid reloads the same day range it was
            // showing.
            return ScheduleRateList(command, productId, spcFacId, start);
        }

     
        /// <summary>
        /// Applies one price and one status to many schedules of a product between BulkStart and
        /// BulkEnd.
        /// </summary>
        [HttpPost]
        public ActionResult BulkUpdateSchedule([Bind] BulkUpdateScheduleModel model, FormCollection form)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageCatalog))
                return AccessDeniedView();

            // Each value is read from the raw form and overwrites whatever model binding filled
            // in. The status arrives as a number and is converted to int, then to AvailStatus.
            model.BulkAvailStatus = form["BulkAvailStatus"].Convert<int>().Convert<AvailStatus>();
            model.BulkEnd = form["BulkEnd"].Convert<DateTime>();
            model.BulkStart = form["BulkStart"].Convert<DateTime>();
            model.BulkSchRate = form["BulkSchRate"].Convert<decimal>();
            model.BulkInvTypeItemId = form["BulkInvTypeItemId"].Convert<int>();
            model.ProductId = form["ProductId"].Convert<int>();
            model.SpcFacilityId = form["SpcFacilityId"].Convert<int>();
            var product = _productService.GetProductById(model.ProductId); 
                        // An unknown product id raises "Invalid product" before any change is
                        // made.
                        if (product == null)
                throw new ArgumentException("Invalid product");

            // The facility is passed to the schedule service together with the product.
            var entity = _spcFacilityService.GetFacilityByProductId(model.ProductId);

            // Update mass mode
            _courtScheduleService.BulkUpdate(product, entity, model.BulkStart, model.BulkEnd, new List<int> { model.BulkInvTypeItemId }, model.BulkSchRate, model.BulkAvailStatus);
            // The AJAX caller receives only a success flag; failures surface as exceptions, not as
            // a false flag.
            return Json(new { Success = true });
        }
    }
}
