/*
 * Maps SportFacility to SPC_Facility. FacilityType and CourtType are not stored, and ProductId is
 * required. TimezoneId and CountryCode are limited to 100 and 2 characters, and
 * BaseAmountTrxPerSchedule is stored as decimal(18,4).
 */
using System.Data.Entity.ModelConfiguration;
using Renravia.SportCenter.Domain;

namespace Renravia.SportCenter.Data.Mapping
{
    public class SportFacilityMap : EntityTypeConfiguration<SportFacility>
    {
        public SportFacilityMap()
        {
            this.ToTable("SPC_Facility");
            this.HasKey(o => o.Id);
            this.Ignore(o => o.FacilityType);
            this.Ignore(o => o.CourtType);
            this.Property(o => o.ProductId).IsRequired();
            this.Property(o => o.TimezoneId).HasMaxLength(100);
            this.Property(o => o.CountryCode).HasMaxLength(2);
            this.Property(o => o.BaseAmountTrxPerSchedule).HasPrecision(18, 4);
        }
    }
}
