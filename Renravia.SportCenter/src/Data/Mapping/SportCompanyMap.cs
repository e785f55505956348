/*
 * Maps SportCompany to SPC_Company. ContractStatus is not stored, and CompanyId is a required
 * column.
 */
using System.Data.Entity.ModelConfiguration;
using Renravia.SportCenter.Domain;

namespace Renravia.SportCenter.Data.Mapping
{
    public class SportCompanyMap : EntityTypeConfiguration<SportCompany>
    {
        public SportCompanyMap()
        {
            this.ToTable("SPC_Company");
            this.HasKey(o => o.Id);
            this.Ignore(o => o.ContractStatus);
            this.Property(o => o.CompanyId).IsRequired();
        }
    }
}
