/*
 * Maps MemberDuesTransaction to SPC_MemberDuesTransaction, storing Amount as decimal(18,4) and
 * limiting Naration to 400 characters.
 */
using System.Data.Entity.ModelConfiguration;
using Renravia.SportCenter.Domain;

namespace Renravia.SportCenter.Data.Mapping
{
    public class MemberDuesTransactionMap : EntityTypeConfiguration<MemberDuesTransaction>
    {
        public MemberDuesTransactionMap()
        {
            this.ToTable("SPC_MemberDuesTransaction");
            this.HasKey(o => o.Id);
            this.Property(o => o.Amount).HasPrecision(18, 4);
            this.Property(o => o.Naration).HasMaxLength(400);
        }
    }
}
