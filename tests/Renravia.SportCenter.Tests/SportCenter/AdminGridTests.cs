/*
 * Drives FacilityController's grid actions the way a court's product tabs post them, and reads
 * back the JSON each returns. The master schedule grid goes through insert, update and delete, and
 * each answer is the refreshed list. The rate grid shows one row per master schedule with seven
 * day columns, and a row update writes slot prices and their attribute combination prices. Bulk
 * update is posted as a form and its effect is read back through ICourtScheduleService. Court,
 * Facility, Tomorrow, Slot and CourtNow come from the base class and tie each test to one court.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using Renravia.SportCenter.Controllers;
using Renravia.SportCenter.Domain;
using Renravia.SportCenter.Models;
using Renravia.SportCenter.Services;
using SmartStore.Services.Catalog;
using Telerik.Web.Mvc;
using Xunit;

namespace Renravia.SportCenter.Tests
{
    /// <summary>
    /// The grids of a court's product tabs, posted as the tabs' script posts them: master schedules, the 7-day rates, bulk update.
    /// </summary>
    public class AdminGridTests : CourtTestBase
    {
        /// <summary>
        /// Unwraps a grid action's JsonResult into its GridModel rows; any other result type throws
        /// InvalidCastException and fails the test.
        /// </summary>
        private static T[] Rows<T>(ActionResult result) => ((GridModel<T>)((JsonResult)result).Data).Data.Cast<T>().ToArray();

        [Fact]
        public void Master_schedules_insert_update_delete()
        {
            var controller = Resolve<FacilityController>();
            var command = new GridCommand();
            // The court is expected to have 24 master schedules before any change.
            Assert.Equal(24, Rows<SportFacilityModel.CourtInvTypeItemModel>(controller.MasterScheduleList(command, Court.Id, Facility.Id)).Length);

            var rows = Rows<SportFacilityModel.CourtInvTypeItemModel>(controller.MasterScheduleInsert(command,
                new SportFacilityModel.CourtInvTypeItemModel { StartText = "23:00", EndText = "23:30", Price = 90000, OrderIndex = 24, AvailStatus = "Available" }, Court.Id, Facility.Id));
            var added = rows.Last();
            // Insert answers with the whole list and the new row last: 24 + 1 = 25.
            Assert.Equal(new object[] { 25, "23:30", 90000m }, new object[] { rows.Length, added.EndText, added.Price });

            added.Price = 80000;
            added.AvailStatus = "CloseSale";
            // Update also returns the full list; the changed row is still last, now with its new
            // price and status.
            added = Rows<SportFacilityModel.CourtInvTypeItemModel>(controller.MasterScheduleUpdate(command, added, Court.Id, Facility.Id)).Last();
            Assert.Equal(new object[] { 80000m, "CloseSale" }, new object[] { added.Price, added.AvailStatus });

            rows = Rows<SportFacilityModel.CourtInvTypeItemModel>(controller.MasterScheduleDelete(command, added, Court.Id, Facility.Id));
            Assert.Equal(24, rows.Length);
            // Deleting the inserted row brings the count back to 24 and drops its Id.
            Assert.DoesNotContain(rows, o => o.Id == added.Id);
        }

        [Fact]
        public void Rate_grid_of_the_coming_7_days_and_a_row_update()
        {
            var controller = Resolve<FacilityController>();
            var tab = (SportFacilityModel)((PartialViewResult)controller.ProductEditTab_SPCRates(Court.Id, "SPCRates")).Model;
            Assert.Equal(25, tab.AvailSchedules.Count);

            // the list adds the court's time of day to the day it starts from: keep that time before 23:00 of the day before tomorrow
            CourtNow(now => now.Date == Tomorrow.AddDays(-1) && now.Hour < 23);
            // from tomorrow: its slots and the next day's are saved (bulk update of the base), the 5 days after are not yet
            var start = Tomorrow.ToString("yyyy-MM-dd");
            // One row per master schedule (24), starting at the given day, with columns D1 to D7
            // for that day and the six after it.
            var rows = Rows<CourtScheduleRateModel>(controller.ScheduleRateList(new GridCommand(), Court.Id, Facility.Id, start));
            var row = rows[10];
            Assert.Equal(24, rows.Length);
            // Row 10 is the 10:00 schedule; both D1 and D7 are editable, although only the first
            // two days have saved slots.
            Assert.Equal(new object[] { Tomorrow, Tomorrow.AddDays(6), true, true }, new object[] { DateTime.Parse(row.D1_Day), DateTime.Parse(row.D7_Day), row.D1_CanUpdate, row.D7_CanUpdate });
            // Day 1 shows the saved slot's id and its 120000 price; day 3 has no saved slot, so
            // its schedule id is 0.
            Assert.Equal(new object[] { 120000m, Slot(Tomorrow.AddHours(10)).Id, 0 }, new object[] { row.D1_Price, row.D1_Schedule_Id, row.D3_Schedule_Id });

            row.D1_Price = 175000;
            row.D3_Price = 150000;
            // Setting D1 changes an existing slot, and setting D3 creates one; the answer is read
            // again at row 10.
            row = Rows<CourtScheduleRateModel>(controller.ScheduleRateUpdate(new GridCommand(), row, Court.Id, Facility.Id, start))[10];

            var slot = Slot(Tomorrow.AddHours(10));
            Assert.Equal(new[] { 175000m, 175000m }, new[] { row.D1_Price.Value, slot.Price.Value });
            Assert.Equal(150000m, Slot(Tomorrow.AddDays(2).AddHours(10)).Price);
            // After the update, day 7 also carries a nonzero schedule id, though its price was not
            // edited.
            Assert.NotEqual(0, row.D7_Schedule_Id);
            // The slot's attribute combination takes the same 175000 as the slot.
            Assert.Equal(175000m, Resolve<IProductAttributeService>().GetProductVariantAttributeCombinationById(slot.ProductVariantCombinationId.Value).Price);
        }

        [Fact]
        public void Bulk_update_from_a_day_with_no_slot_left_saves_the_following_days()
        {
            // the first master schedule (00:00) has no slot left on a day whose time is past 01:00, and none saved (the base saved from tomorrow)
            var today = CourtNow(now => now.Date == Tomorrow.AddDays(-1) && now.Hour >= 1 && now.Hour < 23).Date;
            // The first master schedule by OrderIndex is the only item this bulk update targets.
            var first = Resolve<ICourtInvTypeService>().GetInvTypeByProductId(Court.Id).Items.OrderBy(o => o.OrderIndex).First();
            // Keys as the bulk form posts them: a three-day range from today, a 140000 rate,
            // available status, one master schedule, the court and its facility.
            var form = new FormCollection
            {
                { "BulkStart", today.ToString("yyyy-MM-dd") }, { "BulkEnd", today.AddDays(2).ToString("yyyy-MM-dd") },
                { "BulkSchRate", "140000" }, { "BulkAvailStatus", ((int)AvailStatus.Available).ToString() },
                { "BulkInvTypeItemId", first.Id.ToString() }, { "ProductId", Court.Id.ToString() }, { "SpcFacilityId", Facility.Id.ToString() }
            };
            Resolve<FacilityController>().BulkUpdateSchedule(new BulkUpdateScheduleModel(), form);

            var service = Resolve<ICourtScheduleService>();
            // Only days after today are read, that is tomorrow and the day after, with one rate
            // each.
            var rates = service.GetAllScheduleRates().Where(o => o.ProductId == Court.Id && o.InvTypeItem_Id == first.Id && o.DayProductVariantValue > today);
            // Both days get the posted 140000, even though the range starts on a day with no slot
            // left for that schedule.
            Assert.Equal(new[] { 140000m, 140000m }, rates.OrderBy(o => o.DayProductVariantValue).Select(o => o.Price));
        }

        [Fact]
        public void Bulk_update_saves_slots_and_rates_with_their_attribute_combinations()
        {
            // Two days after tomorrow, where no slots are saved yet.
            var day = Tomorrow.AddDays(2);
            // Item id "0" and a two-day range give each of the 24 master schedules a slot and a
            // rate on both days: 2 × 24 = 48.
            var form = new FormCollection
            {
                { "BulkStart", day.ToString("yyyy-MM-dd") }, { "BulkEnd", day.AddDays(1).ToString("yyyy-MM-dd") },
                { "BulkSchRate", "130000" }, { "BulkAvailStatus", ((int)AvailStatus.NotAvailable).ToString() },
                { "BulkInvTypeItemId", "0" }, { "ProductId", Court.Id.ToString() }, { "SpcFacilityId", Facility.Id.ToString() }
            };
            Resolve<FacilityController>().BulkUpdateSchedule(new BulkUpdateScheduleModel(), form);

            var service = Resolve<ICourtScheduleService>();
            var schedules = service.GetAllSchedules().Where(o => o.ProductId == Court.Id && o.DayProductVariantValue >= day).ToList();
            var rates = service.GetAllScheduleRates().Where(o => o.ProductId == Court.Id && o.DayProductVariantValue >= day).ToList();
            Assert.Equal(new[] { 48, 48 }, new[] { schedules.Count, rates.Count });
            // Every slot takes the posted NotAvailable status, and every rate takes the 130000
            // price.
            Assert.All(schedules, o => Assert.Equal(AvailStatus.NotAvailable, o.AvailStatus));
            Assert.All(rates, o => Assert.Equal(130000m, o.Price));

            var attributes = Resolve<IProductAttributeService>();
            var setting = Resolve<SportCenterSetting>();
            // The court's variant attribute whose product attribute is the one set as the
            // inventory type code.
            var codeAttribute = attributes.GetProductVariantAttributesByProductId(Court.Id).First(o => o.ProductAttributeId == setting.ProdAttrId_InvTypeCode);
            Assert.All(schedules, o =>
            {
                var combination = attributes.GetProductVariantAttributeCombinationById(o.ProductVariantCombinationId.Value);
                // Pairs each slot with the rate of the same master schedule and day; Single fails
                // if more than one was saved.
                var rate = rates.Single(r => r.InvTypeItem_Id == o.InvTypeItem_Id && r.DayProductVariantValue == o.DayProductVariantValue);
                Assert.Equal(130000m, combination.Price);
                // The code value in the combination's XML joins master schedule id, slot id and
                // rate id with colons, e.g. "5:12:30" for item 5, slot 12 and rate 30.
                Assert.Equal(string.Format("{0}:{1}:{2}", o.InvTypeItem_Id, o.Id, rate.Id), Resolve<IProductAttributeParser>().ParseValues(combination.AttributesXml, codeAttribute.Id).Single());
            });
        }
    }
}
