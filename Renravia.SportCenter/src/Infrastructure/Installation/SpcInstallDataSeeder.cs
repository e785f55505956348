/*
 * Fills a SmartStore database with the sport-center's required and sample records: a role, two
 * customers, companies, attributes, categories, manufacturers and products, all taken from the
 * configured seed data object. Seed is the entry point. It stores the context that every other
 * method uses, turns off change detection, validation and save hooks, then runs the stages in a
 * fixed order. Each stage goes through Populate, which wraps a failure in a SeedDataException
 * carrying the stage name. Entities that need a URL slug are saved first so their generated Id can
 * go into a UrlRecord.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Renravia.SportCenter.Data.Setup;
using SmartStore;
using SmartStore.Core;
using SmartStore.Core.Caching;
using SmartStore.Core.Data;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Common;
using SmartStore.Core.Domain.Customers;
using SmartStore.Core.Domain.Directory;
using SmartStore.Core.Domain.Seo;
using SmartStore.Data;
using SmartStore.Data.Setup;
using SmartStore.Services.Catalog;
using SmartStore.Services.Directory;
using SmartStore.Services.Seo;
using SmartStore.Utilities;

namespace Renravia.SportCenter.Infrastructure.Installation
{
    public class SpcInstallDataSeeder
    {
        /// <summary>
        /// Set only by Seed, and every Populate, Save and slug method dereferences it, so none of
        /// them may run before Seed.
        /// </summary>
        private SmartObjectContext _ctx;
        private SpcSeedDataConfiguration _config;
        private SpcInvariantSeedData _data;
        /// <summary>
        /// Created on the first slug request and reused for the rest of the run.
        /// </summary>
        private IUrlRecordService _urlRecordService;

        /// <summary>
        /// The configuration must carry a language and a seed data object; a missing one throws
        /// here instead of midway through seeding.
        /// </summary>
        public SpcInstallDataSeeder(SpcSeedDataConfiguration configuration)
        {
            Guard.ArgumentNotNull(() => configuration);
            Guard.ArgumentNotNull(configuration.Language, "Language");
            Guard.ArgumentNotNull(configuration.Data, "SeedData");

            _config = configuration;
            _data = configuration.Data;
        }

        public bool RollbackOnFailure
        {
            get { return false; }
        }

        private void PopulateCategories()
        {
            var categoriesFirstLevel = _data.CategoriesFirstLevel();
            // Saving before building the slugs is required, because SaveChanges assigns the Ids
            // that each UrlRecord's EntityId copies.
            SaveRange(categoriesFirstLevel);

            // Each slug record is saved on its own, so the slug just written is already in the
            // database when the next name is validated.
            categoriesFirstLevel.Each(x => 
                Save(new UrlRecord
                {
                    EntityId = x.Id,
                    EntityName = "Category",
                    LanguageId = 0,
                    Slug = ValidateSeName(x, x.Name),
                    IsActive = true
                })
            );
        }

        private void PopulateManufacturers()
        {
            var manufacturers = _data.Manufacturers();
            SaveRange(manufacturers);

            manufacturers.Each(x =>
                Save(new UrlRecord
                {
                    EntityId = x.Id,
                    EntityName = "Manufacturer",
                    LanguageId = 0,
                    Slug = ValidateSeName(x, x.Name),
                    IsActive = true
                })
            );
        }

        private void PopulateProducts()
        {
            var products = _data.Products();
            SaveRange(products);

            products.Each(x => 
                Save(new UrlRecord
                {
                    EntityId = x.Id,
                    EntityName = "Product",
                    LanguageId = 0,
                    Slug = ValidateSeName(x, x.Name),
                    IsActive = true
                })
            );

            // Runs after the save and slug loop so the products it links already have Ids.
            _data.AssignGroupedProducts(products);
        }

        public void Seed(SmartObjectContext context)
        {
            Guard.ArgumentNotNull(() => context);

            _ctx = context;
            // The seed data object receives the context before any of its factory methods are
            // called below.
            _data.Initialize(_ctx);

            // These settings stay off for the rest of the run and are not restored here; with
            // hooks off, save hooks do not run for any seeded entity.
            _ctx.Configuration.AutoDetectChangesEnabled = false;
            _ctx.Configuration.ValidateOnSaveEnabled = false;
            _ctx.HooksEnabled = false;

            _config.ProgressMessageCallback("Progress.CreatingRequiredData");

            _ctx.MigrateSettings(x =>
            {
                x.Add("Media.Images.StoreInDB", _config.StoreMediaInDB);
            });

            Populate("PopulateCustomersAndUsers", () => PopulateCustomersAndUsers());

            _config.ProgressMessageCallback("Progress.CreatingSampleData");

            Populate("PopulateCompanies", () => PopulateCompanies());
            // The list is built before Populate's try block, so an exception inside the seed data
            // factory escapes unwrapped and only save failures become a SeedDataException.
            Populate("PopulateSpecificationAttributes", _data.SpecificationAttributes());
            Populate("PopulateProductAttributes", _data.ProductAttributes());
            Populate("PopulateCategories", () => PopulateCategories());
            Populate("PopulateManufacturers", () => PopulateManufacturers());
            Populate("PopulateProducts", () => PopulateProducts());
            Populate("PopulateProductVariantAttributes", _data.ProductVariantAttributes());            
        }

        private void PopulateCustomersAndUsers()
        {
            var spcAdminRole = new CustomerRole
            {
                Name = "SportCenter Admin",
                Active = true,
                IsSystemRole = false,
                SystemName = "SportCenterAdmin"
            };
            // The role is created only when no role has this system name yet, so running Seed
            // against a database that already has it adds no duplicate.
            if (_ctx.Set<CustomerRole>().Count(o => o.SystemName == spcAdminRole.SystemName) == 0)
            {
                Save(spcAdminRole);
            }


            // Loaded after the possible save so the new role is in the list.
            var customerRoles = _ctx.Set<CustomerRole>().ToList();

            var kbReservation = _data.CydatraSportCenter_Reservation();
            var addrReservation = _data.CydatraSportCenter_Reservation_Address();
            // A customer is added only when its username is free. The same address object serves
            // as its only address and as billing and shipping, so it is stored once.
            if (_ctx.Set<Customer>().FirstOrDefault(o => o.Username == kbReservation.Username) == null)
            {
                kbReservation.Addresses.Add(addrReservation);
                kbReservation.BillingAddress = addrReservation;
                kbReservation.ShippingAddress = addrReservation;

                // SingleOrDefault throws if two roles share the system name.
                kbReservation.CustomerRoles.Add(customerRoles.SingleOrDefault(x => x.SystemName == "SportCenterAdmin"));
                kbReservation.CustomerRoles.Add(customerRoles.SingleOrDefault(x => x.SystemName == SystemCustomerRoleNames.Registered));

                Save(kbReservation);
            }


            var kbMember = _data.CydatraSportCenter_Member();
            var addrMember = _data.CydatraSportCenter_Member_Address();
            if (_ctx.Set<Customer>().FirstOrDefault(o => o.Username == kbMember.Username) == null)
            {
                kbMember.Addresses.Add(addrMember);
                kbMember.BillingAddress = addrMember;
                kbMember.ShippingAddress = addrMember;

                // This method does not create the Membership role; it is only looked up among the
                // roles already loaded.
                kbMember.CustomerRoles.Add(customerRoles.SingleOrDefault(x => x.SystemName == "Membership"));
                kbMember.CustomerRoles.Add(customerRoles.SingleOrDefault(x => x.SystemName == SystemCustomerRoleNames.Registered));
                
                Save(kbMember);
            }
        }

        private void PopulateCompanies()
        {
            var companies = _data.Companies();
            SaveRange(companies);            
        }

        private void SetModified<TEntity>(TEntity entity) where TEntity : BaseEntity
        {
            _ctx.Set<TEntity>().Attach(entity);
            // Attaching and then setting Modified makes the next SaveChanges update every column
            // of the entity, not only changed ones.
            _ctx.Entry(entity).State = EntityState.Modified;
        }

        private string ValidateSeName<TEntity>(TEntity entity, string name) where TEntity : BaseEntity, ISlugSupported
        {
            var settings = new SeoSettings { LoadAllUrlAliasesOnStartup = false };

            if (_urlRecordService == null)
            {
                // With NullCache and a repository whose auto-commit is off, the service neither
                // caches lookups nor commits by itself; writes happen through Save.
                _urlRecordService = new UrlRecordService(
                    NullCache.Instance,
                    new EfRepository<UrlRecord>(_ctx) { AutoCommitEnabled = false },
                    settings);
            }

            // The proposed slug passed in is empty, so the slug comes from the given name.
            return entity.ValidateSeName("", name, true, _urlRecordService, new SeoSettings());
        }

        private void Populate<TEntity>(string stage, IEnumerable<TEntity> entities) where TEntity : BaseEntity
        {
            try
            {
                SaveRange(entities);
            }
            catch (Exception exception)
            {
                // The stage name travels with the original exception, so the caller can report
                // which step failed.
                throw new SeedDataException(stage, exception);
            }
        }

        private void Populate(string stage, Action populateAction)
        {
            try
            {
                populateAction();
            }
            catch (Exception exception)
            {
                throw new SeedDataException(stage, exception);
            }
        }

        private void Save<TEntity>(TEntity entity) where TEntity : BaseEntity 
        {
            _ctx.Set<TEntity>().Add(entity);
            // Saving right away gives the entity its database Id, which the slug records depend
            // on.
            _ctx.SaveChanges();
        }

        private void SaveRange<TEntity>(IEnumerable<TEntity> entities) where TEntity : BaseEntity
        {
            _ctx.Set<TEntity>().AddRange(entities);
            // One SaveChanges covers the whole list, and if any row fails, that call fails for all
            // of them.
            _ctx.SaveChanges();
        }
    }
}
