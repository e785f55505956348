using System;
using System.Linq;
using Renravia.SportCenter.Domain;
using Renravia.SportCenter.Helpers;
using Renravia.SportCenter.Models;
using Renravia.SportCenter.Services;
using SmartStore.Core.Data;
using SmartStore.Core.Domain.Catalog;

namespace Renravia.SportCenter.Tests
{
    /// <summary>
    /// Court data made by the plug-in itself: the sample sport center's SPC Option saved twice (its court gets a
    /// facility and default hourly master schedules, 00:00 to 23:59), then the court's slots and rates of tomorrow
    /// and the day after saved by a bulk update.
    /// </summary>
    public abstract class CourtTestBase : EngineTestBase
    {
        /// <summary>
        /// Loads the sample products seeded at install; Single throws if either SKU is missing or
        /// appears twice.
        /// </summary>
        protected CourtTestBase()
        {
            var products = Resolve<IRepository<Product>>().Table.ToList();
            Group = products.Single(o => o.Sku == "Cydatra-Futsal-Group");
            Court = products.Single(o => o.Sku == "Cydatra-Futsal-Field-A");

            var model = new SportFacilityModel
            {
                ProductId = Group.Id,
                FacilityTypeId = (int)FacilityType.SportCenterBuilding,
                CourtTypeId = (int)CourtType.Futsal,
                Operation_Start = TimeSpan.Zero,
                Operation_End = new TimeSpan(23, 59, 0)
            };
            Save("SCPFACILITY", model, Group);
            // The first save creates the group's facility, and the second carries its Id, so it
            // saves over that facility instead of adding another.
            model.Id = Resolve<ISportFacilityService>().GetFacilityByProductId(Group.Id).Id;
            Save("SCPFACILITY", model, Group);

            Facility = Resolve<ISportFacilityService>().GetFacilityByProductId(Court.Id);
            // With the court's hour below 23, its date does not turn while the setup runs, so
            // Tomorrow stays the next day.
            CourtNow(now => now.Hour < 23);
            Tomorrow = Facility.DateTimeNow().Date.AddDays(1);
            // Saves slots for Tomorrow and the day after at a rate of 120000, all Available. The
            // tests book hours 12 to 16 of Tomorrow.
            Resolve<ICourtScheduleService>().BulkUpdate(Court, Facility, Tomorrow, Tomorrow.AddDays(1), null, 120000M, AvailStatus.Available);
        }

        protected Product Group { get; private set; }
        protected Product Court { get; private set; }
        protected SportFacility Facility { get; private set; }
        protected DateTime Tomorrow { get; private set; }

        /// <summary>
        /// Puts the court in the first time zone whose time now passes the test (the court's time comes from its facility's zone), and answers that time.
        /// </summary>
        protected DateTime CourtNow(Func<DateTime, bool> test)
        {
            // Converts the local time into each zone. First throws if no zone passes the test.
            Facility.TimezoneId = TimeZoneInfo.GetSystemTimeZones().First(o => test(TimeZoneInfo.ConvertTime(DateTime.Now, o))).Id;
            return Facility.DateTimeNow();
        }

        protected CourtSchedule Slot(DateTime start)
        {
            // Single throws unless exactly one slot of the court starts at that time.
            return Resolve<ICourtScheduleService>().GetAllSchedules().Single(o => o.ProductId == Court.Id && o.StartProductVariantValue == start);
        }
    }
}
