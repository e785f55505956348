/*
 * Describes a sport facility for a company and product: its facility type, an optional court type,
 * its time zone, its operating start and end, its address and phone, and an optional base amount
 * per schedule.
 */
using SmartStore;
using SmartStore.Core;
using System;
using System.Runtime.Serialization;
using System.Text;

namespace Renravia.SportCenter.Domain
{
    [DataContract]
    public class SportFacility : BaseEntity
    {
        [DataMember]
        public int ProductId { get; set; }
        [DataMember]
        public int CompanyId { get; set; }
        [DataMember]
        public int FacilityTypeId { get; set; }
        [DataMember]
        public FacilityType FacilityType
        {
            // The enum is derived from FacilityTypeId with the Convert extension, and the setter
            // writes the cast int back, so only the id is stored.
            get { return FacilityTypeId.Convert<FacilityType>(); }
            set { FacilityTypeId = (int)value; }
        }
        [DataMember]
        public Nullable<int> CourtTypeId { get; set; }
        [DataMember]
        public Nullable<CourtType> CourtType
        {
            get
            {
                // A null CourtTypeId reads as a null CourtType; otherwise the id is converted.
                // Setting null clears the id, so both properties always agree.
                return CourtTypeId.HasValue ? CourtTypeId.Value.Convert<CourtType>() : (CourtType?)null;
            }
            set
            {
                CourtTypeId = value.HasValue ? (int)value.Value : (int?)null;
            }
        }
        [DataMember]
        public string TimezoneId { get; set; }
        [DataMember]
        public TimeSpan Operation_Start { get; set; }
        [DataMember]
        public TimeSpan Operation_End { get; set; }
        [DataMember]
        public string Street { get; set; }
        [DataMember]
        public int CityId { get; set; }
        [DataMember]
        public int AreaId { get; set; }
        [DataMember]
        public string CountryCode { get; set; }
        [DataMember]
        public string Phone { get; set; }
        [DataMember]
        public Nullable<decimal> BaseAmountTrxPerSchedule { get; set; }

    }
}
