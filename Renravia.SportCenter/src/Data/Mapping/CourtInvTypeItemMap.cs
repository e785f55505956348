/*
 * Maps CourtInvTypeItem to SPC_CourtInvTypeItem with Price stored as decimal(18,4) and AvailStatus
 * not stored. Each item needs its CourtInventory, and deleting that inventory deletes its items in
 * the database.
 */
using System.Data.Entity.ModelConfiguration;
using Renravia.SportCenter.Domain;

namespace Renravia.SportCenter.Data.Mapping
{
    public class CourtInvTypeItemMap : EntityTypeConfiguration<CourtInvTypeItem>
    {
        public CourtInvTypeItemMap()
        {
            this.ToTable("SPC_CourtInvTypeItem");
            this.HasKey(o => o.Id);
            this.Ignore(o => o.AvailStatus);
            this.Property(o => o.Price).HasPrecision(18, 4);

            this.HasRequired(o => o.CourtInventory)
                .WithMany(t => t.Items)
                .HasForeignKey(o => o.CourtInventory_Id)
                .WillCascadeOnDelete(true);
        }
    }
}
