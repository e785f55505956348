/*
 * CourtAvailability groups one court with its fields, its schedule slots, currency code and echo
 * token.
 */
using System.Collections.Generic;

namespace Renravia.SportCenter.Domain
{
    public class CourtAvailability
    {
        /// <summary>
        /// Both lists start empty, so CourtReservation.total can walk schedules without a null
        /// check.
        /// </summary>
        public CourtAvailability()
        {
            fields = new List<CourtField>();
            schedules = new List<AvailSchedule>();
        }
        public int avail_hours { get; set; }
        public Court court { get; set; }
        public string currency_code { get; set; }
        public string echo_token { get; set; }
        //available courts on the date of query
        public List<CourtField> fields { get; set; }
        public int num_of_fields { get; set; }
        public List<AvailSchedule> schedules { get; set; }
    }
}
