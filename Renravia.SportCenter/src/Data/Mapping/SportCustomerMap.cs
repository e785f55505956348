/*
 * Maps SportCustomer to SPC_Customer keyed by Id, with CustomerId marked as a required column.
 */
using System.Data.Entity.ModelConfiguration;
using Renravia.SportCenter.Domain;

namespace Renravia.SportCenter.Data.Mapping
{
    public class SportCustomerMap : EntityTypeConfiguration<SportCustomer>
    {
        public SportCustomerMap()
        {
            this.ToTable("SPC_Customer");
            this.HasKey(o => o.Id);
            this.Property(o => o.CustomerId).IsRequired();
        }
    }
}
