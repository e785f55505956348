// Stand-in for SmartStore.NET (plug-ins, host registrations and the host's first data; not the real product).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Routing;
using Autofac;
using SmartStore.Core;
using SmartStore.Core.Data;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Common;
using SmartStore.Core.Domain.Customers;
using SmartStore.Core.Domain.Directory;
using SmartStore.Core.Domain.Stores;
using SmartStore.Core.Infrastructure;
using SmartStore.Core.Infrastructure.DependencyManagement;

namespace SmartStore.Core.Plugins
{
	public interface IPlugin
	{
		PluginDescriptor PluginDescriptor { get; set; }
		void Install();
		void Uninstall();
	}

	public abstract class BasePlugin : IPlugin
	{
		public virtual PluginDescriptor PluginDescriptor { get; set; }
		public virtual void Install() => PluginDescriptor.Installed = true;
		public virtual void Uninstall() => PluginDescriptor.Installed = false;
	}

	public interface IProvider
	{
	}

	public interface IUserEditable
	{
	}

	public interface IConfigurable
	{
		void GetConfigurationRoute(out string actionName, out string controllerName, out RouteValueDictionary routeValues);
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class SystemNameAttribute : Attribute
	{
		public SystemNameAttribute(string name) { Name = name; }
		public string Name { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class FriendlyNameAttribute : Attribute
	{
		public FriendlyNameAttribute(string name) { Name = name; }
		public string Name { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DisplayOrderAttribute : Attribute
	{
		public DisplayOrderAttribute(int order) { DisplayOrder = order; }
		public int DisplayOrder { get; private set; }
	}

	/// <summary>A plug-in as its Description.txt ("Key: Value" lines, beside its assembly) describes it.</summary>
	public class PluginDescriptor
	{
		public string SystemName { get; set; }
		public string FriendlyName { get; set; }
		public string Version { get; set; }
		public string PhysicalPath { get; set; }
		public Type PluginType { get; set; }
		public bool Installed { get; set; }

		public static PluginDescriptor Read(Type pluginType)
		{
			var folder = Path.GetDirectoryName(new Uri(pluginType.Assembly.CodeBase).LocalPath); // not the shadow copy's
			var hosted = System.Web.Hosting.HostingEnvironment.IsHosted ? System.Web.Hosting.HostingEnvironment.MapPath("~/Plugins/" + pluginType.Assembly.GetName().Name) : null;
			if (Directory.Exists(hosted))
				folder = hosted; // a web host keeps each plug-in's files in ~/Plugins/{name}
			var file = Path.Combine(folder, "Description.txt");
			var values = File.ReadAllLines(file).Where(l => l.Contains(":"))
				.ToDictionary(l => l.Substring(0, l.IndexOf(':')).Trim(), l => l.Substring(l.IndexOf(':') + 1).Trim());
			return new PluginDescriptor
			{
				SystemName = values["SystemName"],
				FriendlyName = values.TryGetValue("FriendlyName", out var name) ? name : values["SystemName"],
				Version = values.TryGetValue("Version", out var version) ? version : null,
				PhysicalPath = folder,
				PluginType = pluginType
			};
		}
	}

	/// <summary>Plug-ins and providers by system name.</summary>
	public interface IPluginFinder
	{
		IEnumerable<PluginDescriptor> GetPluginDescriptors();
		PluginDescriptor GetPluginDescriptorBySystemName(string systemName);
		Type GetProviderTypeBySystemName(string systemName);
	}

	public class PluginFinder : IPluginFinder
	{
		private readonly ITypeFinder _typeFinder;

		public PluginFinder(ITypeFinder typeFinder)
		{
			_typeFinder = typeFinder;
		}

		/// <summary>
		/// Unlike the real finder, which keeps the descriptors it read at start, this resolves
		/// every plug-in again from the current scope on each call. Plug-ins are registered per
		/// request, so Autofac refuses to resolve them outside a BeginRequest scope.
		/// </summary>
		public IEnumerable<PluginDescriptor> GetPluginDescriptors()
			=> _typeFinder.FindClassesOfType(typeof(IPlugin)).Select(t => ((IPlugin)EngineContext.Current.Resolve(t)).PluginDescriptor);

		public PluginDescriptor GetPluginDescriptorBySystemName(string systemName)
			=> GetPluginDescriptors().FirstOrDefault(d => d.SystemName == systemName);

		public Type GetProviderTypeBySystemName(string systemName)
			=> _typeFinder.FindClassesOfType(typeof(IProvider)).FirstOrDefault(t => t.GetCustomAttribute<SystemNameAttribute>()?.Name == systemName);
	}
}

namespace SmartStore.Core.Infrastructure.DependencyManagement
{
	using SmartStore.Core.Caching;
	using SmartStore.Core.Events;
	using SmartStore.Core.Logging;
	using SmartStore.Core.Plugins;
	using SmartStore.Services;
	using SmartStore.Services.Catalog;
	using SmartStore.Services.Configuration;
	using SmartStore.Services.Customers;
	using SmartStore.Services.Directory;
	using SmartStore.Services.Localization;
	using SmartStore.Services.Media;
	using SmartStore.Services.Messages;
	using SmartStore.Services.Orders;
	using SmartStore.Services.Security;
	using SmartStore.Services.Seo;
	using SmartStore.Services.Shipping;
	using SmartStore.Services.Stores;
	using SmartStore.Services.Tasks;

	/// <summary>The host's own registrations.</summary>
	public class HostDependencyRegistrar : IDependencyRegistrar
	{
		public int Order => 0;

		public void Register(ContainerBuilder builder, ITypeFinder typeFinder, bool isActiveModule)
		{
			builder.Register<IDbContext>(c => new SmartStore.Data.SmartObjectContext(c.Resolve<MemoryStore>())).InstancePerLifetimeScope();
			builder.RegisterGeneric(typeof(EfRepository<>)).As(typeof(IRepository<>)).InstancePerLifetimeScope();
			builder.Register(c => HttpContext.Current != null ? new HttpContextWrapper(HttpContext.Current) : (HttpContextBase)new NoHttpContext()).As<HttpContextBase>().InstancePerLifetimeScope();
			builder.RegisterInstance(NullCache.Instance).As<ICacheManager>();
			builder.RegisterType<NullLogger>().As<ILogger>().SingleInstance();
			builder.RegisterType<EventPublisher>().As<IEventPublisher>().SingleInstance();
			builder.RegisterType<PluginFinder>().As<IPluginFinder>().SingleInstance();

			foreach (var type in new[]
			{
				typeof(WorkContext), typeof(StoreContext), typeof(WebHelper), typeof(CommonServices), typeof(SettingService), typeof(LocalizationService),
				typeof(DownloadService), typeof(CountryService), typeof(StateProvinceService), typeof(CurrencyService), typeof(ShippingService), typeof(StoreService),
				typeof(CustomerService), typeof(CompanyService), typeof(CustomerActivityService), typeof(OrderService), typeof(OrderProcessingService),
				typeof(ShoppingCartService), typeof(UrlRecordService), typeof(PermissionService), typeof(ScheduleTaskService), typeof(QueuedEmailService),
				typeof(ProductService), typeof(CategoryService), typeof(SpecificationAttributeService), typeof(ProductAttributeService),
				typeof(ProductAttributeFormatter), typeof(ProductAttributeParser)
			})
			{
				builder.RegisterType(type).AsImplementedInterfaces().InstancePerLifetimeScope();
			}
		}

		/// <summary>
		/// Outside a web request, the real host supplies a fake context with a request, response
		/// and session. This class overrides nothing, so each member it inherits from
		/// HttpContextBase throws NotImplementedException.
		/// </summary>
		private class NoHttpContext : HttpContextBase
		{
		}
	}
}

namespace SmartStore.Data.Setup
{
	using SmartStore.Core.Domain.Security;

	/// <summary>The host's first data: a store, the admin, roles, templates, a delivery time, Indonesia.</summary>
	public static class HostDataSeeder
	{
		public static void Seed(MemoryStore store)
		{
			if (store.Query<Store>().Any())
				return;

			store.Save(new Store { Name = "Renravia Sport Center" });
			var roles = new[] { SystemCustomerRoleNames.Administrators, SystemCustomerRoleNames.Registered, SystemCustomerRoleNames.Guests, "Membership" }
				.Select(name => new CustomerRole { Name = name, SystemName = name, Active = true, IsSystemRole = name != "Membership" }).ToList();
			roles.ForEach(store.Save);

			var admin = new Customer { CustomerGuid = Guid.NewGuid(), Username = "admin", Email = "admin@renravia.example", Active = true, CreatedOnUtc = DateTime.UtcNow };
			admin.CustomerRoles.Add(roles[0]);
			admin.CustomerRoles.Add(roles[1]);
			store.Save(admin);

			foreach (var viewPath in new[] { "ProductTemplate.Simple", "ProductTemplate.Group", "ProductTemplate.Simple.Court", "ProductTemplate.Grouped.Court" })
				store.Save(new ProductTemplate { Name = viewPath, ViewPath = viewPath });
			store.Save(new CategoryTemplate { Name = "Products in Grid or Lines", ViewPath = "CategoryTemplate.ProductsInGridOrLines" });
			store.Save(new ManufacturerTemplate { Name = "Products in Grid or Lines", ViewPath = "ManufacturerTemplate.ProductsInGridOrLines" });
			store.Save(new DeliveryTime { Name = "available and ready to ship", DisplayOrder = 0 });

			var indonesia = new Country { Name = "Indonesia", TwoLetterIsoCode = "ID", ThreeLetterIsoCode = "IDN" };
			indonesia.StateProvinces.Add(new StateProvince { Name = "DKI Jakarta" });
			store.Save(indonesia);
		}
	}
}
