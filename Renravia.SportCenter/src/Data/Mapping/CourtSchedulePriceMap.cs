/*
 * Maps CourtSchedulePrice to SPC_CourtSchedulePrice with Price as decimal(18,4). Each price row
 * needs an InvTypeItem and shows up in that item's Rates.
 */
using System.Data.Entity.ModelConfiguration;
using Renravia.SportCenter.Domain;

namespace Renravia.SportCenter.Data.Mapping
{
    public class CourtSchedulePriceMap : EntityTypeConfiguration<CourtSchedulePrice>
    {
        public CourtSchedulePriceMap()
        {
            this.ToTable("SPC_CourtSchedulePrice");
            this.HasKey(o => o.Id);
            this.Property(o => o.Price).HasPrecision(18, 4);

            this.HasRequired(o => o.InvTypeItem)
                .WithMany(i => i.Rates)
                .HasForeignKey(o => o.InvTypeItem_Id);
        }
    }
}
