/*
 * Court carries a venue's descriptive data: name, timezone, opening and closing times, city, area,
 * sport type, images, address, merchant and description. It is marked DataContract, so
 * DataContractSerializer writes only DataMember properties, and here every property has that
 * attribute.
 */
using System;
using System.Runtime.Serialization;

namespace Renravia.SportCenter.Domain
{
    [DataContract]
    public class Court
    {
        [DataMember]
        public int id { get; set; }
        [DataMember]
        public string name { get; set; }
        [DataMember]
        public string timezone { get; set; }
        /// <summary>
        /// Opening and closing times are TimeSpan values with no date or zone attached; the zone is
        /// the separate timezone string.
        /// </summary>
        [DataMember]
        public TimeSpan opened_time { get; set; }
        [DataMember]
        public TimeSpan closed_time { get; set; }
        [DataMember]
        public int city_id { get; set; }
        [DataMember]
        public string city_name { get; set; }
        [DataMember]
        public int sport_type_id { get; set; }
        [DataMember]
        public string[] images { get; set; }
        [DataMember]
        public string address { get; set; }
        [DataMember]
        public int merchant_id { get; set; }
        [DataMember]
        public string description { get; set; }
        [DataMember]
        public int area_id { get; set; }
        [DataMember]
        public string area_name { get; set; }
    }
}
