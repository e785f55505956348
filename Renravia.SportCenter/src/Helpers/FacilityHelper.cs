/*
 * Provides time, schedule-code and slot helpers for sport facilities and court schedules. Schedule
 * codes are colon-separated strings whose first three parts are read by position as integers. The
 * default schedule is a list of hourly slots priced from a product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using SmartStore;
using Renravia.SportCenter.Domain;
using SmartStore.Core.Domain.Catalog;
using System.Collections;
using SmartStore.Services.Catalog;

namespace Renravia.SportCenter.Helpers
{
    public static class FacilityExtensions
    {
        public static DateTime DateTimeNow(this SportFacility facility)
        {
            // A null facility or a blank TimezoneId falls back to the server's local zone. An id
            // the system does not know makes FindSystemTimeZoneById throw.
            var timeZone = (!string.IsNullOrWhiteSpace(facility?.TimezoneId))
                ? TimeZoneInfo.FindSystemTimeZoneById(facility.TimezoneId)
                : TimeZoneInfo.Local;

            return TimeZoneInfo.ConvertTime(DateTime.Now, timeZone);
        }

        /// <summary>
        /// For "3:7:12" the three getters return 3, 7 and 12. A code with too few parts makes
        /// GetValue throw.
        /// </summary>
        public static int GetMasterScheduleId(this string codes)
        {
            return codes.Split(":".ToCharArray()).GetValue(0).Convert<int>();
        }

        public static int GetScheduleId(this string codes)
        {
            return codes.Split(":".ToCharArray()).GetValue(1).Convert<int>();
        }

        public static int GetSchedulePriceId(this string codes)
        {
            return codes.Split(":".ToCharArray()).GetValue(2).Convert<int>();
        }

        public static List<CourtInvTypeItem> BuildScheduleDefault(this SportFacility facility, Product product)
        {
            var items = new List<CourtInvTypeItem>();

            // Each slot starts on the hour and lasts 59 minutes. With Operation_Start 08:00 and
            // Operation_End 10:00, the slots built are 08:00–08:59 and 09:00–09:59, because the
            // next slot would end at 10:59, past the end. The check runs after each slot is added,
            // so the first slot is always added even if it ends after Operation_End.
            int minuteDuration = 59;
            var time = facility.Operation_Start;
            int i = 0;
            do
            {
                //each line/hour
                items.Add(new CourtInvTypeItem() { 
                    Price = product.Price, 
                    Start = time, 
                    End = time.Add(new TimeSpan(0, minuteDuration, 0)), 
                    AvailStatus = AvailStatus.Available,
                    OrderIndex = i
                });
                i += 1;

                //next loop add by hour
                time = time.Add(new TimeSpan(1, 0, 0));
            }
            while (time.Add(new TimeSpan(0, minuteDuration, 0)) <= facility.Operation_End);

            return items;
        }

        public static IList AvailStatusCanModify
        {
            get
            {
                // A new list is built on each read. IsCanModify returns true only for these three
                // statuses.
                return new List<AvailStatus>() { AvailStatus.Available, AvailStatus.NotAvailable, AvailStatus.CloseSale };
            }
        }

        public static bool IsCanModify(this CourtSchedule schedule)
        {
            return AvailStatusCanModify.Contains(schedule.AvailStatus);
        }
    }
}
