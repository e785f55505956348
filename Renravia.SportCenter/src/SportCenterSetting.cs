using SmartStore.Core.Configuration;

namespace Renravia.SportCenter
{
    /// <summary>
    /// Settings of the sport center plug-in
    /// </summary>
    public class SportCenterSetting : ISettings
    {
        /// <summary>
        /// Every int id below has no initializer, so it stays 0 until a value is stored for it.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Product attributes of a court's slot: day, start, end and the slot's code ("{InvTypeItem_Id}:{schedule Id}:{rate Id}")
        /// </summary>
        public int ProdAttrId_Day { get; set; }
        public int ProdAttrId_Start { get; set; }
        public int ProdAttrId_End { get; set; }
        public int ProdAttrId_InvTypeCode { get; set; }
        /// <summary>
        /// Product attribute of the hourly time slots ("07:00-08:00") of a court made by ISportFacilityService.InsertFacility
        /// </summary>
        public int ProdAttrId_CourtSchedule { get; set; }

        public int SpecAttrId_City { get; set; }
        public int SpecAttrId_Area { get; set; }
        public int SpecAttrId_CourtFloorType { get; set; }

        /// <summary>
        /// Per-day limits on court transactions. This class does not check that the minimum is at
        /// or below the maximum.
        /// </summary>
        public int MinCourtTraxPerDay { get; set; }
        public int MaxCourtTraxPerDay { get; set; }
        public int MaxEquipment { get; set; }
        public int MaxMembersPerCompany { get; set; }
        public string DurationContractPeriod { get; set; }
        public int IntervalBookingTimeInMinutes { get; set; }
    }
}
