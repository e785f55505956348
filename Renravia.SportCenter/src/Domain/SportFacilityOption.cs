/*
 * Ties a time zone string to a manufacturer id and a product id.
 */
using System.Runtime.Serialization;

namespace Renravia.SportCenter.Domain
{
    [DataContract]
    public class SportFacilityOption : SmartStore.Core.BaseEntity
    {
        [DataMember]
        public string Timezone { get; set; }
        [DataMember]
        public int ManufacturerId { get; set; }
        [DataMember]
        public int ProductId { get; set; }
    }
}
