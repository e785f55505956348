/*
 * Maps AvailScheduleReserved rows to the SPC_AvailScheduleReserved table through Entity Framework,
 * keyed on Id. The company, product, day attribute and schedule attribute ids are required, while
 * the cart-item and order-item links are optional to match their nullable properties.
 */
using SmartStore.Data.Setup;
using Renravia.SportCenter.Domain;
using System.Data.Entity.ModelConfiguration;

namespace Renravia.SportCenter.Data.Mapping
{
	public class AvailScheduleReservedMap : EntityTypeConfiguration<AvailScheduleReserved>
	{
		public AvailScheduleReservedMap()
		{
			this.ToTable("SPC_AvailScheduleReserved");
			this.HasKey(spi => spi.Id);

			//Assign properties
			this.Property(o => o.CompanyId).IsRequired();
			this.Property(o => o.ProductId).IsRequired();
			this.Property(o => o.ShoppingCartItemId).IsOptional();
			this.Property(o => o.OrderItemId).IsOptional();
			this.Property(o => o.DayProductVariantId).IsRequired();
			this.Property(o => o.ScheduleProductVariantId).IsRequired();
		}
	}
}
