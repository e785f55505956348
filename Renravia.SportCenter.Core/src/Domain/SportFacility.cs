/*
 * SportFacility describes a product offered by a company as a facility. It records the facility
 * type, an optional court type, a timezone, operating hours, a location, a phone number and an
 * optional per-schedule base amount. Each enum property is a cast view over an integer id that is
 * stored alongside it.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using SmartStore.Core;

namespace Renravia.SportCenter.Domain
{
    [DataContract]
    public class SportFacility : BaseEntity
    {
        //link to the tables referenced for physical addresses and properties types

        [DataMember]
        public int ProductId { get; set; }

        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public int FacilityTypeId { get; set; }

        /// <summary>
        /// Casting keeps FacilityTypeId and FacilityType in step: Equipment stores 5.
        /// </summary>
        [DataMember]
        public FacilityType FacilityType { get { return (FacilityType)FacilityTypeId; } set { FacilityTypeId = (int)value; } }

        [DataMember]
        public int? CourtTypeId { get; set; }

        /// <summary>
        /// Both sides are nullable, so a null CourtTypeId reads as a null CourtType, and setting
        /// null clears the id.
        /// </summary>
        [DataMember]
        public CourtType? CourtType { get { return (CourtType?)CourtTypeId; } set { CourtTypeId = (int?)value; } }

        #region separate from timespan below for use of timezone in DateTime conversion
        [DataMember]
        public string TimezoneId { get; set; }
        #endregion

        /// <summary>
        /// Operation_Start and Operation_End carry no date, so turning them into actual times needs
        /// TimezoneId.
        /// </summary>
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
        public Decimal? BaseAmountTrxPerSchedule { get; set; }
    }
}
