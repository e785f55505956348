/*
 * Maps CourtSchedule to SPC_CourtScheduleAvailability with Price as decimal(18,4) and AvailStatus
 * not stored. Each schedule needs an InvTypeItem and shows up in that item's Schedules.
 */
using System.Data.Entity.ModelConfiguration;
using Renravia.SportCenter.Domain;

namespace Renravia.SportCenter.Data.Mapping
{
    public class CourtScheduleMap : EntityTypeConfiguration<CourtSchedule>
    {
        public CourtScheduleMap()
        {
            this.ToTable("SPC_CourtScheduleAvailability");
            this.HasKey(o => o.Id);
            this.Ignore(o => o.AvailStatus);
            this.Property(o => o.Price).HasPrecision(18, 4);

            this.HasRequired(o => o.InvTypeItem)
                .WithMany(i => i.Schedules)
                .HasForeignKey(o => o.InvTypeItem_Id);
        }
    }
}
