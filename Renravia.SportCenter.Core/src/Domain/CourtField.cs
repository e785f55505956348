/*
 * CourtField is one playable field inside a court, linked back through court_id. Every property is
 * a DataMember, so all of them serialize, including avail_hours, which is separate from the one on
 * CourtAvailability.
 */
using System.Runtime.Serialization;

namespace Renravia.SportCenter.Domain
{
    [DataContract]
    public class CourtField
    {
        [DataMember]
        public int id { get; set; }
        [DataMember]
        public int court_id { get; set; }
        [DataMember]
        public string name { get; set; }
        [DataMember]
        public float size { get; set; }
        [DataMember]
        public string floor_type { get; set; }
        [DataMember]
        public int floor_type_id { get; set; }
        [DataMember]
        public string[] images { get; set; }
        [DataMember]
        public int avail_hours { get; set; }
    }
}
