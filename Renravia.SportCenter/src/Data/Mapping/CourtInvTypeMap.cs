/*
 * Maps CourtInvType to SPC_CourtInvType keyed by Id, with all other columns set by convention.
 */
using System.Data.Entity.ModelConfiguration;
using Renravia.SportCenter.Domain;

namespace Renravia.SportCenter.Data.Mapping
{
    public class CourtInvTypeMap : EntityTypeConfiguration<CourtInvType>
    {
        public CourtInvTypeMap()
        {
            this.ToTable("SPC_CourtInvType");
            this.HasKey(o => o.Id);
        }
    }
}
