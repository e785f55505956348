/*
 * A plain data holder that groups a court, its fields, schedules and related availability values,
 * with its two lists starting empty instead of null.
 */
using System.Collections.Generic;

namespace Renravia.SportCenter.Domain
{
   public class Availability
   {
       /// <summary>
       /// The remaining properties keep their defaults: null for strings and court, zero for the
       /// counts.
       /// </summary>
       public Availability()
       {
           fields = new List<CourtField>();
           schedules = new List<AvailSchedule>();
       }
        public List<CourtField> fields { get; set; }
        
        public string currency_code { get; set; }
        /// <summary>
        /// Set separately, not computed from fields.Count.
        /// </summary>
        public int num_of_fields { get; set; }
        public Court court { get; set; }
        public int avail_hours { get; set; }
        public string echo_token { get; set; }
        public List<AvailSchedule> schedules { get; set; }
    }
}
