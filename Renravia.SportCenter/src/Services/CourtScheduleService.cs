/*
 * Builds and stores the bookable one-hour court slots (CourtSchedule) and the per-day slot prices
 * (CourtSchedulePrice) for a court facility's product. It combines records already in the
 * repositories with slots generated from the product's inventory type items. GetSchedules and
 * GetScheduleRates walk day by day through a date window; for each item, in OrderIndex order, they
 * reuse a stored record or build an unsaved one from the item's times, status and price.
 * GetScheduleToBook reads the day and inventory type from the selected attribute XML and asks
 * GetSchedules for a one-hour window. BulkUpdate calls both builders, sorts their results into
 * insert and update lists, writes them in batches and then publishes entity events.
 */
using Renravia.SportCenter.Domain;
using SmartStore.Core;
using SmartStore.Core.Data;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Orders;
using SmartStore.Core.Events;
using SmartStore.Services.Catalog;
using SmartStore.Services.Localization;
using SmartStore.Services.Orders;
using System;
using System.Collections.Generic;
using System.Linq;
using Renravia.SportCenter.Helpers;

namespace Renravia.SportCenter.Services
{
    /// <summary>
	/// CourtSchedule service.
	/// </summary>
    public class CourtScheduleService : ICourtScheduleService
    {
        /// <summary>
        /// Format used to round the facility's local time down to the whole minute: formatting
        /// drops seconds, and DateTime.Parse reads the text back, so 14:37:52 becomes 14:37.
        /// </summary>
        private const string DATEFORMAT_SCHEDULE = "yyyy-M-d HH:mm";
        
        #region Private Fields

        /// <summary>
        /// Stored slot records; the stored rows for a day and inventory item take the place of
        /// freshly generated slots.
        /// </summary>
        private readonly IRepository<CourtSchedule> _scheduleRepository;
        private readonly IProductService _productService;
        private readonly IProductAttributeService _productAttributeService;
        private readonly ILocalizationService _localizeService;
        /// <summary>
        /// Supplies the product attribute ids that stored records must match, and
        /// IntervalBookingTimeInMinutes, the lead time added to "now" before a slot may start.
        /// </summary>
        private readonly SportCenterSetting _sportCenterSetting;
        private readonly IProductAttributeParser _productAttributeParser;
        private readonly IOrderService _orderService;
        private readonly IRepository<OrderItem> _orderItemRepository;
        private readonly IOrderProcessingService _orderProcessingService;
        private readonly ISportFacilityService _sportFacilityService;
        private readonly ICourtInvTypeService _courtInvTypeService;
        /// <summary>
        /// Stored per-day prices, one per day and inventory item, read by GetScheduleRates and
        /// written by BulkUpdate.
        /// </summary>
        private readonly IRepository<CourtSchedulePrice> _schedulePriceRepository;

        private readonly IEventPublisher _eventPublisher;
        #endregion Private Fields

        #region ctor

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="sportCenterSetting"></param>
        /// <param name="scheduleRepository"></param>
        /// <param name="schedulePriceRepository"></param>
        /// <param name="productService"></param>
        /// <param name="sportFacilityService"></param>
        /// <param name="productAttributeParser"></param>
        /// <param name="productAttributeService"></param>
        /// <param name="orderItemRepository"></param>
        /// <param name="orderService"></param>
        /// <param name="orderProcessingService"></param>
        /// <param name="courtInvTypeService"></param>
        /// <param name="localizeService"></param>
        /// <param name="eventPublisher"></param>
        public CourtScheduleService(
            SportCenterSetting sportCenterSetting,
            IRepository<CourtSchedule> scheduleRepository,
            IRepository<CourtSchedulePrice> schedulePriceRepository,
            IProductService productService,
            ISportFacilityService sportFacilityService,
            IProductAttributeParser productAttributeParser,
            IProductAttributeService productAttributeService,
            IRepository<OrderItem> orderItemRepository,
            IOrderService orderService,
            IOrderProcessingService orderProcessingService,
            ICourtInvTypeService courtInvTypeService,
            ILocalizationService localizeService,
            IEventPublisher eventPublisher)
        {
            _sportCenterSetting = sportCenterSetting;
            _scheduleRepository = scheduleRepository;
            _schedulePriceRepository = schedulePriceRepository;
            _productService = productService;
            _productAttributeService = productAttributeService;
            _localizeService = localizeService;
            _productAttributeParser = productAttributeParser;
            _orderService = orderService;
            _orderItemRepository = orderItemRepository;
            _orderProcessingService = orderProcessingService;
            _sportFacilityService = sportFacilityService;
            _courtInvTypeService = courtInvTypeService;
            _eventPublisher = eventPublisher;
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Get all schedules
        /// </summary>
        /// <returns></returns>
        public IQueryable<CourtSchedule> GetAllSchedules()
        {
            // Returns an unfiltered query, so filters added by callers such as GetSchedules run
            // against the repository table when the query is enumerated.
            return _scheduleRepository.Table.Select(x => x);
        }

        /// <summary>
        /// Get all schedules
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public IPagedList<CourtSchedule> GetAllSchedules(int pageIndex, int pageSize)
        {
            var query = _scheduleRepository.Table;
            // Gives the paged query a defined order; records that share a ProductId keep no set
            // order among themselves.
            query = query.OrderBy(x => x.ProductId);
            return new PagedList<CourtSchedule>(query, pageIndex, pageSize);
        }
        public CourtSchedule GetSchedule(int inventoryId)
        {
            // Id 0 short-circuits to null without a repository lookup.
            if (inventoryId == 0)
                return null;

            return _scheduleRepository.GetById(inventoryId);
        }


        /// <summary>
        /// Gets CourtSchedule
        /// </summary>
        /// <param name="product"></param>
        /// <param name="facility"></param>
        /// <param name="attributeXml">Selected product attributes</param>
        public CourtSchedule GetScheduleToBook(Product product, SportFacility facility, string attributeXml)
        {
            // Both checks must pass before the attribute XML is read: the facility must be a court
            // and must belong to this product.
            if (facility.FacilityType != FacilityType.Court)
                throw new ArgumentException("facility type should a Court");

            if (facility.ProductId != product.Id)
                throw new ArgumentException("product isn't a sport facility");

            var pvas = _productAttributeParser.ParseProductVariantAttributes(attributeXml);
            // First throws InvalidOperationException when the XML has no inventory type attribute,
            // and likewise below when it has no day attribute.
            var pva_InvTypeId = pvas.First(o => o.ProductAttributeId == _sportCenterSetting.ProdAttrId_InvTypeCode);
            var invTypeId = _productAttributeParser.ParseValues(attributeXml, pva_InvTypeId.Id).First();
            var pva_Day = pvas.First(o => o.ProductAttributeId == _sportCenterSetting.ProdAttrId_Day);
            // The day text is parsed with the current culture's rules.
            var day = DateTime.Parse(_productAttributeParser.ParseValues(attributeXml, pva_Day.Id).First());

            var facilityLc = facility.DateTimeNow();
            DateTime schStart = day;
            // The same attribute value yields the master schedule id here and, further down, an
            // optional specific schedule id.
            var invTypeItemId = invTypeId.GetMasterScheduleId();
            var masterSchedule = _courtInvTypeService.GetMasterScheduleById(invTypeItemId);
            //if the booking day is the facility's today, the schedule starts from now, else from the master schedule start
            if (facilityLc.Date == day.Date)
                schStart = facilityLc.AddMinutes(_sportCenterSetting.IntervalBookingTimeInMinutes);
            else
                schStart = day.Add(masterSchedule.Start);
            // Window length matches the slots built by GetSchedules, which end 59 minutes after
            // they start. Example: interval 30 and facility time 14:10 on the booking day give a
            // window of 14:40–15:39.
            var schEnd = schStart.AddMinutes(59);

            // No display range is passed, so GetSchedules covers only the window's own day, up to
            // the facility's operating end.
            var schedules = GetSchedules(product, facility, schStart, schEnd);
            // An empty dictionary comes back when GetSchedules exits early (past time, zero-length
            // operating day) or finds no slot.
            if (!schedules.Any())
                return null;

            var selectedScheduleId = invTypeId.GetScheduleId();
            // Within the first day group, picks the slot of the parsed master item; a schedule id
            // of 0 accepts any slot of that item, otherwise the ids must match. Returns null when
            // none fits.
            return schedules.First().Value.FirstOrDefault(o => o.InvTypeItem_Id == invTypeItemId && (selectedScheduleId == 0 || o.Id == selectedScheduleId));
        }

        public void DeleteSchedule(CourtSchedule schedule, bool raiseEvent = true)
        {
            if (schedule == null)
                throw new ArgumentNullException("inventory");


            // The event is published only after the repository call returns; pass raiseEvent false
            // to suppress it.
            _scheduleRepository.Delete(schedule);
            if (raiseEvent)
                _eventPublisher.EntityDeleted(schedule);
        }

        public void InsertSchedule(CourtSchedule schedule, bool raiseEvent = true)
        {
            if (schedule == null)
                throw new ArgumentNullException("inventory");

            // Event publication follows the insert, so subscribers receive the entity after the
            // repository has taken it.
            _scheduleRepository.Insert(schedule);

            if (raiseEvent)
                _eventPublisher.EntityInserted(schedule);
        }

        public void UpdateSchedule(CourtSchedule schedule, bool raiseEvent = true)
        {
            if (schedule == null)
                throw new ArgumentNullException("inventory");

            // Event publication follows the update and is skipped when raiseEvent is false.
            _scheduleRepository.Update(schedule);

            if (raiseEvent)
                _eventPublisher.EntityUpdated(schedule);
        }


        /// <summary>
        /// WARNNING!!: hard coded 1 hours booking duration
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="checkIn"></param>
        /// <param name="checkOut"></param>
        /// <param name="displayFromDate"></param>
        /// <param name="displayToDate"></param>
        /// <returns></returns>
        public IDictionary<DateTime, List<CourtSchedule>> GetSchedules(int productId, DateTime checkIn, DateTime checkOut, DateTime? displayFromDate = null, DateTime? displayToDate = null)
        {
            // Resolves the facility from the product id, then reloads the product through the
            // facility's ProductId.
            var f = _sportFacilityService.GetFacilityByProductId(productId);
            if (f.FacilityType != FacilityType.Court)
                throw new ArgumentException("facility type should a Court");

            var product = _productService.GetProductById(f.ProductId);
            if (product == null)
                throw new ArgumentException("product isn't a sport facility");

            // Delegates with no master schedule filter, so every inventory item is processed.
            return GetSchedules(product, f, checkIn, checkOut, displayFromDate, displayToDate);
        }

        //ATTENTION: hard coded 1 hours booking duration
        public IDictionary<DateTime, List<CourtSchedule>> GetSchedules(Product product, SportFacility facility, DateTime checkIn, DateTime checkOut, DateTime? displayFromDate = null, DateTime? displayToDate = null, IList<int> masterScheduleIds = null)
        {
            // Same preconditions as GetScheduleToBook; a null product is rejected here too.
            if (facility.FacilityType != FacilityType.Court)
                throw new ArgumentException("facility type should a Court");

            if (product == null || product.Id != facility.ProductId)
                throw new ArgumentException("product isn't a sport facility");

            //NOTE: Preparing all variable and condition before processing
            var invType = _courtInvTypeService.GetInvTypeByProductId(product.Id);
            // The loop relies on this OrderIndex order: positions i-1 and i+1 are treated as the
            // slots just before and after the current one.
            var invTypeItems = invType.Items.OrderBy(o => o.OrderIndex).ToList();

            // Collects both stored records and newly built slots. It serves as the lookup list for
            // neighbours and as the source of the returned dictionary.
            var expiredSchs = new List<CourtSchedule>();
            // Returned only by the early exits, so those always yield an empty dictionary.
            var schedules = new Dictionary<DateTime, List<CourtSchedule>>();

            //hard code to 1 hours booking duration
            var facilityLc = facility.DateTimeNow();
            // Default window is the check-in day's operating hours.
            DateTime schStart = checkIn.Date.Add(facility.Operation_Start);
            DateTime schEnd = checkIn.Date.Add(facility.Operation_End);
            // Exits when check-in lies before the facility's current time, when the operating day
            // has zero length, or when check-in is after check-out.
            if (checkIn < facilityLc || schStart == schEnd || checkIn > checkOut)
                return schedules;

            // On the facility's today, start moves to the later of check-in and now. Example: now
            // 10:20 with check-in 09:00 gives 10:20; check-in 11:00 gives 11:00.
            if (checkIn.Date == facilityLc.Date)
            {
                if (checkIn.TimeOfDay > facilityLc.TimeOfDay)
                    schStart = facilityLc.Date.Add(checkIn.TimeOfDay);
                else
                    schStart = facilityLc;
            }

            // A display range replaces both ends of the window and may span several days; it
            // overrides the today adjustment above. A range starting before the check-in day
            // returns empty.
            if (displayFromDate.HasValue && displayToDate.HasValue)
            {
                if (displayFromDate.Value.Date < checkIn.Date)
                    return schedules;

                schStart = displayFromDate.Value.Date.Add(facility.Operation_Start);
                schEnd = displayToDate.Value.Date.Add(facility.Operation_End);
            }

            //NOTE: Getting running stores' available schedules beetween check in and out dates.
            var lstRunningSchedule = GetAllSchedules()
                .Where(o => o.ProductId == product.Id &&
                            o.StartProductVariantId == _sportCenterSetting.ProdAttrId_Start &&
                            o.EndProductVariantId == _sportCenterSetting.ProdAttrId_End &&
                            o.DayProductVariantId == _sportCenterSetting.ProdAttrId_Day &&
                            o.DayProductVariantValue >= schStart.Date &&
                            o.DayProductVariantValue <= schEnd.Date);

            // The master filter narrows both the stored records and the items the loop walks; a
            // null or empty list keeps all of them.
            if (masterScheduleIds != null && masterScheduleIds.Any())
            {
                lstRunningSchedule = lstRunningSchedule.Where(q => masterScheduleIds.Contains(q.InvTypeItem_Id));
                invTypeItems.RemoveAll(r => !masterScheduleIds.Contains(r.Id));
            }

            // The stored query runs once here; every later lookup works on this in-memory list.
            expiredSchs.AddRange(lstRunningSchedule.OrderBy(o => o.InvTypeItem_Id).ToList());

            //NOTE: processing schedules between check in and out date.
            schedules.Add(checkIn.Date, new List<CourtSchedule>());
            // currentSch outlives each inner pass because the loop's exit test reads the last slot
            // handled.
            CourtSchedule currentSch = null;
            CourtSchedule prevCurSch = null;
            CourtSchedule nextCurSch = null;
            bool isRunningSch = false;
            CourtInvTypeItem prevDefSch = null;
            CourtInvTypeItem nextDefSch = null;
            // The outer loop advances one day at a time from schStart; the inner loop builds or
            // reuses one slot per inventory item for that day.
            do
            {
                for (int i = 0; i < invTypeItems.Count; i++)
                {
                    var defSch = invTypeItems[i];
                    // Neighbours are reset for every item, so values from the previous item cannot
                    // leak into this one's start time or status.
                    prevCurSch = null;
                    nextCurSch = null;
                    prevDefSch = null;
                    nextDefSch = null;
                    //NOTE: taking current process schedule detail.
                    currentSch = expiredSchs.FirstOrDefault(o => o.DayProductVariantValue == schStart.Date && o.InvTypeItem_Id == defSch.Id);
                    // With no record for this day and item, an unsaved slot is built from the
                    // item's start, end and default status. isRunningSch false marks it as new.
                    if (currentSch == null)
                    {
                        isRunningSch = false;

                        currentSch = new CourtSchedule
                        {
                            ProductId = facility.ProductId,
                            StartProductVariantId = _sportCenterSetting.ProdAttrId_Start,
                            StartProductVariantValue = schStart.Date.Add(defSch.Start),
                            EndProductVariantId = _sportCenterSetting.ProdAttrId_End,
                            EndProductVariantValue = schStart.Date.Add(defSch.End),
                            DayProductVariantId = _sportCenterSetting.ProdAttrId_Day,
                            DayProductVariantValue = schStart.Date,
                            InvTypeItem_Id = defSch.Id,
                            AvailStatus = defSch.AvailStatus
                        };
                    }
                    else
                    {
                        // The record came from the list, so it is already part of the result and
                        // must not be added again below.
                        isRunningSch = true;
                    }

                    //NOTE: taking current process schedule buffer, if available.
                    if (i > 0)
                    {
                        // The previous neighbour may be a slot built earlier in this same pass,
                        // because such slots are appended to expiredSchs before the next item is
                        // handled.
                        prevDefSch = invTypeItems[i - 1];
                        prevCurSch = expiredSchs.FirstOrDefault(o => o.DayProductVariantValue == schStart.Date && o.InvTypeItem_Id == prevDefSch.Id);

                        // The next neighbour is looked up only inside the i > 0 branch, so for the
                        // first item nextCurSch stays null and the overlap check against the next
                        // slot is not made.
                        if (i < invTypeItems.Count - 1)
                        {
                            nextDefSch = invTypeItems[i + 1];
                            nextCurSch = expiredSchs.FirstOrDefault(o => o.DayProductVariantValue == schStart.Date && o.InvTypeItem_Id == nextDefSch.Id);
                        }
                    }

                    //NOTE: taking start time based on the buffer of schedule and current timely var.
                    DateTime slotStart;
                    // Start follows on from the previous slot's end plus one minute (ends 09:59,
                    // starts 10:00). If that is too soon and the previous slot is NotAvailable,
                    // start becomes now rounded to the minute plus the interval.
                    if (prevCurSch != null && prevDefSch != null)
                    {
                        slotStart = prevCurSch.EndProductVariantValue.AddMinutes(1);
                        if (facilityLc.AddMinutes(_sportCenterSetting.IntervalBookingTimeInMinutes) > slotStart)
                        {
                            if (prevCurSch.AvailStatus == AvailStatus.NotAvailable)
                                slotStart = DateTime.Parse(facilityLc.ToString(DATEFORMAT_SCHEDULE)).AddMinutes(_sportCenterSetting.IntervalBookingTimeInMinutes);
                        }
                    }
                    else
                    {
                        // Without a previous slot, start is the item's own start, pushed to now
                        // plus the interval when that is later. Example: now 10:07:45 with
                        // interval 15 gives 10:22.
                        slotStart = schStart.Date.Add(defSch.Start);
                        if (facilityLc.AddMinutes(_sportCenterSetting.IntervalBookingTimeInMinutes) > slotStart)
                            slotStart = DateTime.Parse(facilityLc.ToString(DATEFORMAT_SCHEDULE)).AddMinutes(_sportCenterSetting.IntervalBookingTimeInMinutes);
                    }

                    // Only records for which IsCanModify is true are recalculated; the others keep
                    // their stored times and status.
                    if (currentSch.IsCanModify())
                    {
                        //NOTE: taking end time based on default sch. hard code to 1 hours booking duration
                        currentSch.StartProductVariantValue = schStart.Date.Add(defSch.Start);
                        // Resets the slot to the item's start hour with a 59-minute length, so
                        // 10:00 gives 10:00–10:59.
                        currentSch.EndProductVariantValue = currentSch.StartProductVariantValue.AddMinutes(59);

                        //NOTE: assigning available status.
                        if (slotStart < facilityLc || slotStart.TimeOfDay.Hours != defSch.Start.Hours)
                            currentSch.AvailStatus = AvailStatus.NotAvailable;
                        else
                        {
                            // Reached when slotStart is not in the past and falls in the item's
                            // start hour. Item 10:00 with slotStart 10:22 gives 10:22–11:21. Slot
                            // starts of 11:05 or of a past time were marked NotAvailable just
                            // above.
                            currentSch.StartProductVariantValue = slotStart;
                            currentSch.EndProductVariantValue = currentSch.StartProductVariantValue.AddMinutes(59);
                            // A slot that overlaps a next slot which cannot be modified becomes
                            // NotAvailable; otherwise it becomes Available. Without a next
                            // neighbour, the status stays as loaded or as the item's default.
                            if (nextCurSch != null && nextDefSch != null)
                            {
                                if (currentSch.EndProductVariantValue > nextCurSch.StartProductVariantValue && !nextCurSch.IsCanModify())
                                    currentSch.AvailStatus = AvailStatus.NotAvailable;
                                else
                                    currentSch.AvailStatus = AvailStatus.Available;
                            }

                            // Only new slots ending by the operating end join the result. New
                            // slots marked NotAvailable above never reach this line, so they are
                            // left out.
                            if (currentSch.EndProductVariantValue.TimeOfDay <= facility.Operation_End && !isRunningSch)
                                expiredSchs.Add(currentSch);
                        }
                    }
                }

                // The time of day is kept and compared with schEnd; lookups use only the Date
                // part.
                schStart = schStart.AddDays(1);
                // Stops once the next day starts after schEnd, or when there were no items to
                // process. The while test also stops once the last slot handled ends later than
                // one minute before schEnd.
                if (!(schStart <= schEnd && currentSch != null))
                    break;
            } while (currentSch.EndProductVariantValue.AddMinutes(1) <= schEnd);

            // Groups stored and new slots by day, each list sorted by inventory item id. The empty
            // check-in entry in schedules is not part of this result.
            return expiredSchs.OrderBy(o => o.DayProductVariantValue).GroupBy(g => g.DayProductVariantValue).ToDictionary(k => k.Key, v => v.OrderBy(o => o.InvTypeItem_Id).ToList<CourtSchedule>());
        }

        public IDictionary<DateTime, List<CourtSchedulePrice>> GetScheduleRates(Product product, SportFacility facility, DateTime checkIn, DateTime checkOut, DateTime? displayFromDate = null, DateTime? displayToDate = null, IList<int> masterScheduleIds = null)
        {
            // Same preconditions and window rules as GetSchedules; only prices are built here,
            // with no times or status.
            if (facility.FacilityType != FacilityType.Court)
                throw new ArgumentException("facility type should a Court");

            if (product == null || product.Id != facility.ProductId)
                throw new ArgumentException("product isn't a sport facility");

            //NOTE: Preparing all variable and condition before processing
            var invType = _courtInvTypeService.GetInvTypeByProductId(product.Id);
            // Items in OrderIndex order; no neighbour logic depends on this order here.
            var invTypeItems = invType.Items.OrderBy(o => o.OrderIndex).ToList();

            var expiredSchs = new List<CourtSchedulePrice>();
            var schedules = new Dictionary<DateTime, List<CourtSchedulePrice>>();

            var facilityLc = facility.DateTimeNow();
            DateTime schStart = checkIn.Date.Add(facility.Operation_Start);
            DateTime schEnd = checkIn.Date.Add(facility.Operation_End);
            // Early exits return the empty schedules dictionary.
            if (checkIn < facilityLc || schStart == schEnd || checkIn > checkOut)
                return schedules;

            if (checkIn.Date == facilityLc.Date)
            {
                if (checkIn.TimeOfDay > facilityLc.TimeOfDay)
                    schStart = facilityLc.Date.Add(checkIn.TimeOfDay);
                else
                    schStart = facilityLc;
            }

            if (displayFromDate.HasValue && displayToDate.HasValue)
            {
                if (displayFromDate.Value.Date < checkIn.Date)
                    return schedules;

                schStart = displayFromDate.Value.Date.Add(facility.Operation_Start);
                schEnd = displayToDate.Value.Date.Add(facility.Operation_End);
            }

            //NOTE: Getting running stores' available schedules beetween check in and out dates.
            var lstRunningSchedule = GetAllScheduleRates()
                .Where(o => o.ProductId == product.Id &&
                            o.DayProductVariantId == _sportCenterSetting.ProdAttrId_Day &&
                            o.DayProductVariantValue >= schStart.Date &&
                            o.DayProductVariantValue <= schEnd.Date);

            // The filter narrows both stored prices and the items walked; a null or empty list
            // keeps all.
            if (masterScheduleIds != null && masterScheduleIds.Any())
            {
                lstRunningSchedule = lstRunningSchedule.Where(q => masterScheduleIds.Contains(q.InvTypeItem_Id));
                invTypeItems.RemoveAll(r => !masterScheduleIds.Contains(r.Id));
            }

            // Stored prices are loaded once and extended in memory below.
            expiredSchs.AddRange(lstRunningSchedule.OrderBy(o => o.InvTypeItem_Id).ToList());

            //NOTE: processing schedules between check in and out date.
            schedules.Add(checkIn.Date, new List<CourtSchedulePrice>());
            CourtSchedulePrice currentSch = null;
            bool isRunningSch = false;
            do
            {
                for (int i = 0; i < invTypeItems.Count; i++)
                {
                    var defSch = invTypeItems[i];
                    //NOTE: taking current process schedule detail.
                    currentSch = expiredSchs.FirstOrDefault(o => o.DayProductVariantValue == schStart.Date && o.InvTypeItem_Id == defSch.Id);

                    // On the facility's today, items whose start hour is before the current hour
                    // get no new price. Example: at 10:20, a 09:00 item is skipped and a 10:00
                    // item is kept. Stored prices for skipped items stay in the list.
                    if (facilityLc.Date == schStart.Date)
                    {
                        if (facilityLc.TimeOfDay.Hours > defSch.Start.Hours)
                            continue;
                    }

                    if (currentSch == null)
                    {
                        // A new, unsaved price takes the item's price, so every item reached here
                        // needs a non-null Price; .Value throws otherwise.
                        currentSch = new CourtSchedulePrice
                        {
                            ProductId = facility.ProductId,
                            DayProductVariantId = _sportCenterSetting.ProdAttrId_Day,
                            DayProductVariantValue = schStart.Date,
                            InvTypeItem_Id = defSch.Id,
                            Price = defSch.Price.Value
                        };
                        isRunningSch = false;
                    }
                    else
                    {
                        isRunningSch = true;
                    }

                    // Only new prices are appended; stored ones are already in the list.
                    if (!isRunningSch)
                        expiredSchs.Add(currentSch);
                }

                // Being a do-while, at least one day is processed.
                schStart = schStart.AddDays(1);
            } while (schStart <= schEnd);
            // Groups by day, each list sorted by inventory item id; the days themselves are not
            // sorted first.
            return expiredSchs.GroupBy(g => g.DayProductVariantValue).ToDictionary(k => k.Key, v => v.OrderBy(o => o.InvTypeItem_Id).ToList<CourtSchedulePrice>());
        }

        public IQueryable<CourtSchedulePrice> GetAllScheduleRates()
        {
            // Unfiltered query over stored prices; callers compose their own filters.
            return _schedulePriceRepository.Table.Select(x => x);
        }

        public IPagedList<CourtSchedulePrice> GetAllScheduleRates(int pageIndex, int pageSize)
        {
            // Sort by ProductId gives the paged query a defined order.
            var query = _schedulePriceRepository.Table.OrderBy(x => x.ProductId);
            return new PagedList<CourtSchedulePrice>(query, pageIndex, pageSize);
        }

        /// <summary>
        /// Delete a schedule detail
        /// </summary>
        /// <param name="schedulePrice">Schedule detail</param>
        public void DeletePrice(CourtSchedulePrice schedulePrice, bool raiseEvent = true)
        {
            if (schedulePrice == null)
                throw new ArgumentNullException("schedulePrice");


            // The event follows the delete and is skipped when raiseEvent is false.
            _schedulePriceRepository.Delete(schedulePrice);

            if (raiseEvent)
                _eventPublisher.EntityDeleted(schedulePrice);
        }

        /// <summary>
        /// Inserts a schedule detail
        /// </summary>
        /// <param name="schedulePrice">schedule detail</param>
        public void InsertPrice(CourtSchedulePrice schedulePrice, bool raiseEvent = true)
        {
            if (schedulePrice == null)
                throw new ArgumentNullException("schedulePrice");

            // The event follows the insert and is skipped when raiseEvent is false.
            _schedulePriceRepository.Insert(schedulePrice);

            if (raiseEvent)
                _eventPublisher.EntityInserted(schedulePrice);
        }

        /// <summary>
        /// Updates the schedule
        /// </summary>
        /// <param name="schedulePrice">Schedule price</param>
        public void UpdatePrice(CourtSchedulePrice schedulePrice, bool raiseEvent = true)
        {
            if (schedulePrice == null)
                throw new ArgumentNullException("schedulePrice");


            // The event follows the update and is skipped when raiseEvent is false.
            _schedulePriceRepository.Update(schedulePrice);

            if (raiseEvent)
                _eventPublisher.EntityUpdated(schedulePrice);
        }

        /// <summary>
        /// Sets price and availability of the selected schedules for each day of a date range.
        /// </summary>
        /// <param name="product">Facility's product</param>
        /// <param name="facility">Sport facility</param>
        /// <param name="bulkStart">First day</param>
        /// <param name="bulkEnd">Last day</param>
        /// <param name="masterScheduleIds">Master schedules to update, none or 0 for all</param>
        /// <param name="bulkSchRate">Price to set</param>
        /// <param name="bulkAvailStatus">Availability to set</param>
        public bool BulkUpdate(Product product, SportFacility facility, DateTime bulkStart, DateTime bulkEnd, IList<int> masterScheduleIds, decimal bulkSchRate, AvailStatus bulkAvailStatus)
        {
            // Reassigned for every day and item, so no value carries over between iterations.
            CourtSchedule updSch = null;
            CourtSchedulePrice updSchRate = null;
            var invType = _courtInvTypeService.GetInvTypeByProductId(product.Id);
            IDictionary<int, CourtInvTypeItem> iItems = null;

            // Null, empty, or containing 0 means all items; the id list is replaced with every
            // item id, so both builders and the loop cover all items.
            if (masterScheduleIds == null || !masterScheduleIds.Any() || masterScheduleIds.Any(o => o == 0))
            {
                iItems = invType.Items.ToDictionary(k => k.Id, v => v);
                masterScheduleIds = iItems.Select(o => o.Key).ToList();
            }
            else
            {
                // Ids not among the product's inventory items are missing from iItems, and the
                // lookup in the loop then throws KeyNotFoundException.
                iItems = invType.Items.Where(o => masterScheduleIds.Contains(o.Id)).ToDictionary(k => k.Id, v => v);
            }
            //NOTE: load facility's masterschedule.

            var facilityLc = facility.DateTimeNow().AddMinutes(_sportCenterSetting.IntervalBookingTimeInMinutes);
            //NOTE: load available schedules based on schedule start and end date
            var schedules = GetSchedules(product, facility, facilityLc, facilityLc.AddMinutes(59), bulkStart.Date, bulkEnd.Date, masterScheduleIds);
            // Check-in is now plus the interval, so the builders' past-time check passes; the
            // display range sets the days. A bulkStart earlier than that check-in's date yields
            // empty results, and every day and item then goes down the insert paths.
            var schedulePrices = GetScheduleRates(product, facility, facilityLc, facilityLc.AddMinutes(59), bulkStart.Date, bulkEnd.Date, masterScheduleIds);
            //NOTE: instance schedules and scheduleprices to be insert or update into miningware.
            var lstInsertSch = new List<CourtSchedule>();
            var lstUpdSch = new List<CourtSchedule>();
            var lstInsSchPrice = new List<CourtSchedulePrice>();
            // Changes are only collected inside the loop; all writes happen after it.
            var lstUpdSchPrice = new List<CourtSchedulePrice>();
            //NOTE: iterate schedule until current date with check out date.
            var processingDate = bulkStart.Date;
            // Do-while, so bulkStart's day is processed even when bulkEnd is earlier.
            do
            {
                foreach (int masterSchId in masterScheduleIds)
                {
                    var defaultSch = iItems[masterSchId];
                    // A day missing from the built results means no slot is known for it.
                    if (schedules.ContainsKey(processingDate.Date))
                        updSch = schedules[processingDate.Date].FirstOrDefault(o => o.InvTypeItem_Id == masterSchId);
                    else
                        updSch = null;

                    if (schedulePrices.ContainsKey(processingDate.Date))
                        updSchRate = schedulePrices[processingDate.Date].FirstOrDefault(o => o.InvTypeItem_Id == masterSchId);
                    else
                        updSchRate = null;

                    // A missing price, or one built but never saved (Id 0), leads to a fresh
                    // insert carrying the bulk price.
                    if (updSchRate == null || updSchRate.Id == 0)
                    {
                        updSchRate = new CourtSchedulePrice
                        {
                            DayProductVariantId = _sportCenterSetting.ProdAttrId_Day,
                            DayProductVariantValue = processingDate,
                            InvTypeItem_Id = masterSchId,
                            ProductId = product.Id,
                            Price = bulkSchRate
                        };
                        lstInsSchPrice.Add(updSchRate);

                    }
                    else if (updSch == null || updSch.IsCanModify())
                    {
                        // A stored price is changed only when its slot is missing or can still be
                        // modified; otherwise it keeps its old price.
                        updSchRate.Price = bulkSchRate;
                        lstUpdSchPrice.Add(updSchRate);
                    }

                    if (updSch == null)
                    {
                        // A missing slot is created with the item's full start and end, not the
                        // 59-minute rule, and with the price chosen above.
                        updSch = new CourtSchedule
                        {
                            AvailStatus = bulkAvailStatus,
                            InvTypeItem_Id = masterSchId,
                            ProductId = product.Id,
                            DayProductVariantId = _sportCenterSetting.ProdAttrId_Day,
                            DayProductVariantValue = processingDate,
                            StartProductVariantId = _sportCenterSetting.ProdAttrId_Start,
                            StartProductVariantValue = processingDate.Add(iItems[masterSchId].Start),
                            EndProductVariantId = _sportCenterSetting.ProdAttrId_End,
                            EndProductVariantValue = processingDate.Add(iItems[masterSchId].End),
                            Price = updSchRate.Price
                        };
                        lstInsertSch.Add(updSch);
                    }
                    else if (updSch.Id == 0)
                    {
                        // A slot built but never saved is inserted with the chosen price and the
                        // bulk status.
                        updSch.Price = updSchRate.Price;
                        updSch.AvailStatus = bulkAvailStatus;
                        updSch.InvTypeItem_Id = masterSchId;
                        lstInsertSch.Add(updSch);
                    }
                    else
                    {
                        // Status changes only when the stored slot can be modified, yet the slot
                        // is still queued for update and gets an update event.
                        if (updSch.IsCanModify())
                            updSch.AvailStatus = bulkAvailStatus;
                        lstUpdSch.Add(updSch);
                    }
                }
                // Advance one calendar day; processingDate stays at midnight.
                processingDate = processingDate.AddDays(1);
            } while (processingDate <= bulkEnd.Date);

            // Prices are inserted in batches of 100 and written before slots; slot inserts also
            // use batches of 100.
            if (lstInsSchPrice.Any())
                _schedulePriceRepository.InsertRange(lstInsSchPrice, 100);
            if (lstUpdSchPrice.Any())
                _schedulePriceRepository.UpdateRange(lstUpdSchPrice);
            if (lstInsertSch.Any())
                _scheduleRepository.InsertRange(lstInsertSch, 100);
            if (lstUpdSch.Any())
                _scheduleRepository.UpdateRange(lstUpdSch);

            // Events are published only after every write has returned, so a failing write leaves
            // the whole batch unannounced.
            lstInsSchPrice.ForEach(i => _eventPublisher.EntityInserted(i));
            lstUpdSchPrice.ForEach(i => _eventPublisher.EntityUpdated(i));
            lstInsertSch.ForEach(i => _eventPublisher.EntityInserted(i));
            lstUpdSch.ForEach(i => _eventPublisher.EntityUpdated(i));
            // Returns true whenever the method completes; failures surface as exceptions.
            return true;
        }

        public CourtSchedulePrice GetScheduleRate(int id)
        {
            // Returns the first price with this id, or null when there is none.
            return GetAllScheduleRates().FirstOrDefault(o => o.Id == id);
        }

        #endregion

    }
}
