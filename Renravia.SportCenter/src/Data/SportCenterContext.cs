/*
 * Sets up the Entity Framework context that holds the sport center's court, facility, company,
 * customer, invoice and member dues tables. The static constructor registers a migrating database
 * initializer with the six table names it is given to check. Instances opened with a connection
 * string pass the alias key to the base context. OnModelCreating adds every mapping class before
 * handing the builder to the base implementation.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.Entity.ModelConfiguration.Configuration;
using SmartStore.Utilities;
using SmartStore.Data;
using SmartStore.Data.Setup;
using Renravia.SportCenter.Data.Migrations;
using Renravia.SportCenter.Data.Mapping;
using SmartStore.Core;
using SmartStore.Core.Domain.Customers;
using Renravia.SportCenter.Domain;

namespace Renravia.SportCenter.Data
{
    public class SportCenterContext : ObjectContextBase
    {
        /// <summary>
        /// Passed to the base class together with the connection string, but only by the
        /// one-argument constructor.
        /// </summary>
        public const string ALIASKEY = "lin_object_context_sport_center";

        /// <summary>
        /// The CLR runs a static constructor once per AppDomain, before the first use of the type,
        /// so the initializer is registered before any instance reaches the database.
        /// </summary>
        static SportCenterContext()
        {
            var initializer = new MigrateDatabaseInitializer<SportCenterContext, Configuration>
            {
                TablesToCheck = new[] { 
					"SPC_Facility"
                    ,"SPC_Company"
                    ,"SPC_Customer"
                    , "SPC_FacilityOption"
                    , "SPC_CourtScheduleAvailability"
                    , "SPC_CourtTransaction"
                }
            };

            Database.SetInitializer(initializer);
        }

        /// <summary>
        /// Relies on the base class's parameterless constructor and supplies no alias key.
        /// </summary>
        public SportCenterContext()
        {
        }

        public SportCenterContext(string nameOrConnectionString)
            : base(nameOrConnectionString, ALIASKEY)
        {

        }

        /// <summary>
        /// The maps are added before the base call, so they are in place when the base class builds
        /// its part of the model.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
			modelBuilder.Configurations.Add(new CourtScheduleMap());
            modelBuilder.Configurations.Add(new CourtTransactionMap());
            modelBuilder.Configurations.Add(new SportFacilityOptionMap());
            modelBuilder.Configurations.Add(new SportCustomerMap());
            modelBuilder.Configurations.Add(new SportCompanyMap());
            modelBuilder.Configurations.Add(new SportFacilityMap());
            modelBuilder.Configurations.Add(new CourtSchedulePriceMap());
            modelBuilder.Configurations.Add(new CourtInvTypeMap());
            modelBuilder.Configurations.Add(new CourtInvTypeItemMap());
            modelBuilder.Configurations.Add(new SportCompanyInvoiceMap());
            modelBuilder.Configurations.Add(new MemberDuesTransactionMap());

            base.OnModelCreating(modelBuilder);
        }
    }
}
