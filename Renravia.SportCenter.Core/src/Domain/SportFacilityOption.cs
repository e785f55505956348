/*
 * This file declares the FacilityType and CourtType enums, which SportFacility stores as integers.
 * It also declares SportFacilityOption, which links a product and a manufacturer with a timezone
 * string.
 */
using System;
using System.Runtime.Serialization;
using SmartStore.Core;
using SmartStore.Core.Domain.Common;

namespace Renravia.SportCenter.Domain
{
    /// <summary>
    /// The values skip numbers (0, 1, 5, 10), so any stored FacilityTypeId must use these exact
    /// numbers, not a position.
    /// </summary>
    public enum FacilityType
    {
        None = 0,
        Court = 1,
        Equipment = 5,
        SportCenterBuilding = 10,
    }

    /// <summary>
    /// Zero is None, which matches a default integer id.
    /// </summary>
    public enum CourtType
    {
        None = 0,
        Futsal = 1,
        Basketball = 2,
        Badminton = 3,
        Golf = 4,
    }

    [DataContract]
    public class SportFacilityOption : BaseEntity
    {
        [DataMember]
        public string Timezone { get; set; }
        [DataMember]
        public int ManufacturerId { get; set; }
        [DataMember]
        public int ProductId { get; set; }
    }


    //product with category Type.Facility is a facility - AreaId (ie ProductTag Id)
    //otherwise a Court
}
