/*
 * Wires the sport center services and data access into Autofac, each with one instance per HTTP
 * request. A named IDbContext backed by SportCenterContext, built from the DataSettings connection
 * string, is handed to every entity repository, so all of the plugin's repositories in one request
 * share that context. English seed data is also registered with culture metadata for installation.
 */
namespace Renravia.SportCenter
{
    using Autofac;
    using Autofac.Core;
    using Data;
    using Data.Setup;
    using Domain;
    using Infrastructure.Installation;
    using Services;
    using SmartStore.Core.Data;
    using SmartStore.Core.Infrastructure;
    using SmartStore.Core.Infrastructure.DependencyManagement;
    using SmartStore.Data;

    public class DependencyRegistrar : IDependencyRegistrar
    {
        public virtual void Register(ContainerBuilder builder, ITypeFinder typeFinder, bool isActiveModule)
        {
            // Services live for one request, so any state they hold ends with the request, and
            // they can depend on the per-request repositories below.
            builder.RegisterType<CourtScheduleService>().As<ICourtScheduleService>().InstancePerRequest();
            builder.RegisterType<SportFacilityService>().As<ISportFacilityService>().InstancePerRequest();
            builder.RegisterType<SportCompanyService>().As<ISportCompanyService>().InstancePerRequest();
            builder.RegisterType<CourtTransactionService>().As<ICourtTransactionService>().InstancePerRequest();
            builder.RegisterType<SportCenterService>().As<ISportCenterService>().InstancePerRequest();
            builder.RegisterType<CourtInvTypeService>().As<ICourtInvTypeService>().InstancePerRequest();
            builder.RegisterType<SportCustomerService>().As<ISportCustomerService>().InstancePerRequest();

            // This name is the key the repositories use below. Renaming it here means changing
            // every ForNamed call as well, or repository resolution fails.
            builder.Register<IDbContext>(c => new SportCenterContext(DataSettings.Current.DataConnectionString)).Named<IDbContext>("lin_object_context_sport_center").InstancePerRequest();

            // contexts
            builder.Register<SportCenterContext>(c => new SportCenterContext(DataSettings.Current.DataConnectionString)).InstancePerRequest();

            // repositories            
            builder.RegisterType<EfRepository<CourtSchedule>>().As<IRepository<CourtSchedule>>().WithParameter(ResolvedParameter.ForNamed<IDbContext>("lin_object_context_sport_center")).InstancePerRequest();
            builder.RegisterType<EfRepository<CourtTransaction>>().As<IRepository<CourtTransaction>>().WithParameter(ResolvedParameter.ForNamed<IDbContext>("lin_object_context_sport_center")).InstancePerRequest();
            builder.RegisterType<EfRepository<SportCustomer>>().As<IRepository<SportCustomer>>().WithParameter(ResolvedParameter.ForNamed<IDbContext>("lin_object_context_sport_center")).InstancePerRequest();
            builder.RegisterType<EfRepository<SportFacilityOption>>().As<IRepository<SportFacilityOption>>().WithParameter(ResolvedParameter.ForNamed<IDbContext>("lin_object_context_sport_center")).InstancePerRequest();
            builder.RegisterType<EfRepository<SportFacility>>().As<IRepository<SportFacility>>().WithParameter(ResolvedParameter.ForNamed<IDbContext>("lin_object_context_sport_center")).InstancePerRequest();
            builder.RegisterType<EfRepository<SportCompany>>().As<IRepository<SportCompany>>().WithParameter(ResolvedParameter.ForNamed<IDbContext>("lin_object_context_sport_center")).InstancePerRequest();
            builder.RegisterType<EfRepository<CourtSchedulePrice>>().As<IRepository<CourtSchedulePrice>>().WithParameter(ResolvedParameter.ForNamed<IDbContext>("lin_object_context_sport_center")).InstancePerRequest();
            builder.RegisterType<EfRepository<CourtInvType>>().As<IRepository<CourtInvType>>().WithParameter(ResolvedParameter.ForNamed<IDbContext>("lin_object_context_sport_center")).InstancePerRequest();
            builder.RegisterType<EfRepository<CourtInvTypeItem>>().As<IRepository<CourtInvTypeItem>>().WithParameter(ResolvedParameter.ForNamed<IDbContext>("lin_object_context_sport_center")).InstancePerRequest();
            builder.RegisterType<EfRepository<SportCompanyInvoice>>().As<IRepository<SportCompanyInvoice>>().WithParameter(ResolvedParameter.ForNamed<IDbContext>("lin_object_context_sport_center")).InstancePerRequest();
            builder.RegisterType<EfRepository<MemberDuesTransaction>>().As<IRepository<MemberDuesTransaction>>().WithParameter(ResolvedParameter.ForNamed<IDbContext>("lin_object_context_sport_center")).InstancePerRequest();


            // Seed data is exposed as SpcInvariantSeedData and tagged with en-US language
            // metadata, so consumers that resolve with metadata can pick it by culture. Further
            // languages would be added as more registrations, each with its own metadata.
            builder.RegisterType<EnUSSeedData>()
               .As<SpcInvariantSeedData>()
               .WithMetadata<SpcInstallationAppLanguageMetadata>(m =>
               {
                   m.For(em => em.Culture, "en-US");
                   m.For(em => em.Name, "English");
                   m.For(em => em.UniqueSeoCode, "en");
                   m.For(em => em.FlagImageFileName, "us.png");
               })
               .InstancePerRequest();

        }

        /// <summary>
        /// Sets the position of this registrar relative to other registrars when the container is
        /// built.
        /// </summary>
        public int Order
        {
            get { return 1; }
        }
    }    
}
