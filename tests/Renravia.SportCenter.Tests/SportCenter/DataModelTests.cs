/*
 * Builds the plug-in's Entity Framework model without a database and checks its store side: which
 * tables exist, that every entity is keyed by a single Id column, which foreign keys link the
 * entities, and that deleting an inventory type cascades to its items.
 */
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Linq;
using Renravia.SportCenter.Data;
using SmartStore;
using Xunit;

namespace Renravia.SportCenter.Tests
{
    /// <summary>
    /// The EF model of SportCenterContext, built offline (no connection is opened).
    /// </summary>
    public class DataModelTests
    {
        /// <summary>
        /// The subclass exists only to reach the protected OnModelCreating of the context, so the
        /// mapping can be turned into a DbModel directly.
        /// </summary>
        private class ModelContext : SportCenterContext
        {
            public DbModel Build()
            {
                var builder = new DbModelBuilder();
                OnModelCreating(builder);
                return builder.Build(new DbProviderInfo("System.Data.SqlClient", "2008"));
            }
        }

        [Fact]
        public void Context_maps_every_entity_to_its_table_with_its_relations()
        {
            var store = new ModelContext().Build().StoreModel;

            var tables = store.Container.EntitySets.Select(o => o.Table).ToList();
            // Table names are compared after sorting, so the order in which EF lists entity sets
            // does not matter; an added, dropped or renamed table fails this list.
            Assert.Equal(new[] { "SPC_Company", "SPC_CompanyInvoice", "SPC_CourtInvType", "SPC_CourtInvTypeItem", "SPC_CourtScheduleAvailability",
                "SPC_CourtSchedulePrice", "SPC_CourtTransaction", "SPC_Customer", "SPC_Facility", "SPC_FacilityOption", "SPC_MemberDuesTransaction" },
                tables.OrderBy(o => o));
            Assert.All(store.EntityTypes, o => Assert.Equal("Id", o.KeyProperties.Single().Name));

            // Each foreign key is written as "dependent.column->principal", so
            // "CourtSchedule.InvTypeItem_Id->CourtInvTypeItem" means schedule rows point at an
            // inventory item; Single() fails on any composite key.
            var relations = store.AssociationTypes.Select(o => o.Constraint)
                .Select(c => "{0}.{1}->{2}".FormatWith(c.ToRole.GetEntityType().Name, c.ToProperties.Single().Name, c.FromRole.GetEntityType().Name))
                .OrderBy(o => o);
            Assert.Equal(new[] {
                "CourtInvTypeItem.CourtInventory_Id->CourtInvType",
                "CourtSchedule.InvTypeItem_Id->CourtInvTypeItem",
                "CourtSchedulePrice.InvTypeItem_Id->CourtInvTypeItem",
                "CourtTransaction.ItemOfInvoiceId->SportCompanyInvoice" }, relations);

            var items = store.EntityTypes.Single(o => o.Name == "CourtInvTypeItem");
            // Takes the one association whose dependent end is CourtInvTypeItem, its link to
            // CourtInvType, and requires that deleting the principal cascades to the items.
            Assert.Equal(OperationAction.Cascade, store.AssociationTypes.Single(o => o.Constraint.ToRole.GetEntityType() == items).Constraint.FromRole.DeleteBehavior);
        }
    }
}
