/*
 * Maps CourtTransaction to SPC_CourtTransaction. The link to an invoice item is optional, so a
 * transaction may have none, and the item lists its Transactions.
 */
using System.Data.Entity.ModelConfiguration;
using Renravia.SportCenter.Domain;

namespace Renravia.SportCenter.Data.Mapping
{
    public class CourtTransactionMap : EntityTypeConfiguration<CourtTransaction>
    {
        public CourtTransactionMap()
        {
            this.ToTable("SPC_CourtTransaction");
            this.HasKey(o => o.Id);

            this.HasOptional(o => o.ItemOfInvoice)
                .WithMany(i => i.Transactions)
                .HasForeignKey(o => o.ItemOfInvoiceId);
        }
    }
}
