/*
 * This class links a destination item to a specification attribute option, tagged by location
 * type. LocationType is a cast view over the stored LocationTypeId, so setting either one changes
 * the same value.
 */
using System.Runtime.Serialization;
using SmartStore.Core;
using SmartStore.Core.Domain.Directory;

namespace Renravia.SportCenter.Domain
{
    [DataContract]
    public class DestinationItemProductSpecification : BaseEntity
    {
        [DataMember]
        public DestinationType LocationType { get { return (DestinationType)LocationTypeId; } set { LocationTypeId = (int)value; } }

        [DataMember]
        public int LocationTypeId { get; set; }

        [DataMember]
        public int DestinationItemId { get; set; }

        [DataMember]
        public int SpecificationAttributeOptionId { get; set; }
    }
}
