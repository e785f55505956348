/*
 * Maps SportFacilityOption to SPC_FacilityOption keyed by Id, with all other columns set by
 * convention.
 */
using System.Data.Entity.ModelConfiguration;
using Renravia.SportCenter.Domain;

namespace Renravia.SportCenter.Data.Mapping
{
    public class SportFacilityOptionMap : EntityTypeConfiguration<SportFacilityOption>
    {
        public SportFacilityOptionMap()
        {
            this.ToTable("SPC_FacilityOption");
            this.HasKey(o => o.Id);
        }
    }
}
