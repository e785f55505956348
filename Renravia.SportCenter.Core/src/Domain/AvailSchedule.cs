using System;
using System.Linq;

namespace Renravia.SportCenter.Domain
{
    /// <summary>
    /// Every comment below lists its numbers: tax on amount_at, 7F → 7m → 107, 23 words.
    /// </summary>
    public class AvailSchedule
    {
        public int id { get; set; }
        /// <summary>
        /// not currently used as the query return a list of schedules of a particular court
        /// </summary>
        public int court_id { get; set; }
        /// <summary>
        /// refers to the available court we have derived from master or ad-hoc schedules
        /// </summary>
        public int field_id { get; set; }
        public DateTime start { get; set; }
        public DateTime end { get; set; }
        /// <summary>
        /// for fetching the availability of schedule slot and the rate is decided
        /// </summary>
        public int master_schedule_id { get; set; }
        public int rate_id { get; set; }
        public AvailStatus avail_status_code { get; set; }
        /// <summary>
        /// Round-trips the status by enum name; the setter uses case-sensitive Enum.Parse, so null
        /// or an unknown name throws, while a numeric string such as "2" parses.
        /// </summary>
        public string avail_status_name { get { return avail_status_code.ToString(); } set { avail_status_code = (AvailStatus)Enum.Parse(typeof(AvailStatus), value); } }
        public Rate rate { get; set; }
        /// <summary>
        /// for 2nd + queries to determine same time slots need to be bundled in the cart
        /// </summary>
        public int cust_cart_item_id { get; set; }
    }
}
