/*
 * Maps SportCompanyInvoice to SPC_CompanyInvoice keyed by Id, with all other columns set by
 * convention.
 */
using System.Data.Entity.ModelConfiguration;
using Renravia.SportCenter.Domain;

namespace Renravia.SportCenter.Data.Mapping
{
    public class SportCompanyInvoiceMap : EntityTypeConfiguration<SportCompanyInvoice>
    {
        public SportCompanyInvoiceMap()
        {
            this.ToTable("SPC_CompanyInvoice");
            this.HasKey(o => o.Id);
        }
    }
}
