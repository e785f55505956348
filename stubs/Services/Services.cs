// Stand-in for SmartStore.NET (host services; not the real product): only the members the plug-in and
// the example host call, each doing its work over the in-memory store.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;
using SmartStore.Core;
using SmartStore.Core.Configuration;
using SmartStore.Core.Data;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Configuration;
using SmartStore.Core.Domain.Customers;
using SmartStore.Core.Domain.Directory;
using SmartStore.Core.Domain.Localization;
using SmartStore.Core.Domain.Logging;
using SmartStore.Core.Domain.Messages;
using SmartStore.Core.Domain.Orders;
using SmartStore.Core.Domain.Security;
using SmartStore.Core.Domain.Seo;
using SmartStore.Core.Domain.Stores;
using SmartStore.Core.Domain.Tasks;
using SmartStore.Core.Events;
using SmartStore.Core.Infrastructure;
using SmartStore.Core.Plugins;
using SmartStore.Services.Catalog;
using SmartStore.Services.Localization;
using SmartStore.Services.Media;

namespace SmartStore.Services
{
	public interface ICommonServices
	{
		IWorkContext WorkContext { get; }
		IStoreContext StoreContext { get; }
		ILocalizationService Localization { get; }
		IEventPublisher EventPublisher { get; }
	}

	public class CommonServices : ICommonServices
	{
		public CommonServices(IWorkContext workContext, IStoreContext storeContext, ILocalizationService localization, IEventPublisher eventPublisher)
		{
			WorkContext = workContext;
			StoreContext = storeContext;
			Localization = localization;
			EventPublisher = eventPublisher;
		}

		public IWorkContext WorkContext { get; private set; }
		public IStoreContext StoreContext { get; private set; }
		public ILocalizationService Localization { get; private set; }
		public IEventPublisher EventPublisher { get; private set; }
	}

	/// <summary>The current customer: the one whose username the request names in a "customer" query value or cookie, else the built-in admin.</summary>
	public class WorkContext : IWorkContext
	{
		private readonly IRepository<Customer> _customers;
		private Customer _customer;

		public WorkContext(IRepository<Customer> customers)
		{
			_customers = customers;
		}

		/// <summary>
		/// This stub takes the customer from a "customer" query value or cookie holding a username,
		/// and falls back to the "admin" account when none matches. The work context of
		/// SmartStore.NET does not take a customer from a username given in the request. The result
		/// is cached in _customer for the life of this object.
		/// </summary>
		public Customer CurrentCustomer
		{
			get
			{
				if (_customer == null)
				{
					var request = HttpContext.Current?.Request;
					var name = request?.QueryString["customer"] ?? request?.Cookies["customer"]?.Value;
					_customer = (name.HasValue() ? _customers.Table.FirstOrDefault(c => c.Username == name) : null)
						?? _customers.Table.First(c => c.Username == "admin");
				}
				return _customer;
			}
			set { _customer = value; }
		}
	}

	public class StoreContext : IStoreContext
	{
		private readonly IRepository<Store> _stores;

		public StoreContext(IRepository<Store> stores)
		{
			_stores = stores;
		}

		/// <summary>
		/// This stub always answers the first store in the table, unlike SmartStore.NET, which
		/// picks the current store by the host name of the request.
		/// </summary>
		public Store CurrentStore => _stores.Table.First();
	}

	public class WebHelper : IWebHelper
	{
	}
}

namespace SmartStore.Services.Configuration
{
	public interface ISettingService
	{
		T LoadSetting<T>() where T : ISettings, new();
		object LoadSetting(Type settingsType);
		void SaveSetting<T>(T settings) where T : ISettings;
		void DeleteSetting<T>() where T : ISettings;
	}

	/// <summary>Settings stored as "{Type}.{Property}" name/value pairs.</summary>
	public class SettingService : ISettingService
	{
		private readonly IRepository<Setting> _settings;

		public SettingService(IRepository<Setting> settings)
		{
			_settings = settings;
		}

		public T LoadSetting<T>() where T : ISettings, new() => (T)LoadSetting(typeof(T));

		public object LoadSetting(Type settingsType)
		{
			var settings = Activator.CreateInstance(settingsType);
			foreach (var prop in settingsType.GetProperties().Where(p => p.CanWrite))
			{
				var key = settingsType.Name + "." + prop.Name;
				var setting = _settings.Table.FirstOrDefault(s => s.Name == key);
				if (setting != null)
					prop.SetValue(settings, ConversionExtensions.Convert(setting.Value, prop.PropertyType));
			}
			return settings;
		}

		public void SaveSetting<T>(T settings) where T : ISettings
		{
			var type = settings.GetType();
			foreach (var prop in type.GetProperties().Where(p => p.CanRead && p.CanWrite))
			{
				var key = type.Name + "." + prop.Name;
				var value = Convert.ToString(prop.GetValue(settings), System.Globalization.CultureInfo.InvariantCulture);
				var setting = _settings.Table.FirstOrDefault(s => s.Name == key) ?? new Setting { Name = key };
				setting.Value = value;
				_settings.Update(setting);
			}
		}

		public void DeleteSetting<T>() where T : ISettings
		{
			var prefix = typeof(T).Name + ".";
			_settings.DeleteRange(_settings.Table.Where(s => s.Name.StartsWith(prefix)).ToList());
		}
	}
}

namespace SmartStore.Services.Localization
{
	public interface ILocalizationService
	{
		string GetResource(string resourceKey);
		void ImportPluginResourcesFromXml(PluginDescriptor pluginDescriptor);
		void DeleteLocaleStringResources(string keyPrefix);
	}

	/// <summary>Resources imported from a plug-in's Localization/resources.*.xml; a missing key answers the key.</summary>
	public class LocalizationService : ILocalizationService
	{
		private readonly IRepository<LocaleStringResource> _resources;

		public LocalizationService(IRepository<LocaleStringResource> resources)
		{
			_resources = resources;
		}

		public string GetResource(string resourceKey)
		{
			var resource = _resources.Table.FirstOrDefault(r => r.ResourceName == resourceKey);
			return resource?.ResourceValue ?? resourceKey;
		}

		public void ImportPluginResourcesFromXml(PluginDescriptor pluginDescriptor)
		{
			var folder = Path.Combine(pluginDescriptor.PhysicalPath, "Localization");
			if (!System.IO.Directory.Exists(folder))
				return;
			foreach (var file in System.IO.Directory.GetFiles(folder, "resources.*.xml"))
			{
				foreach (var element in XDocument.Load(file).Descendants("LocaleResource"))
				{
					var name = (string)element.Attribute("Name");
					var resource = _resources.Table.FirstOrDefault(r => r.ResourceName == name) ?? new LocaleStringResource { ResourceName = name, LanguageId = 1 };
					resource.ResourceValue = (string)element.Element("Value");
					_resources.Update(resource);
				}
			}
		}

		public void DeleteLocaleStringResources(string keyPrefix)
		{
			_resources.DeleteRange(_resources.Table.Where(r => r.ResourceName.StartsWith(keyPrefix)).ToList());
		}
	}
}

namespace SmartStore.Services.Media
{
	public interface IDownloadService
	{
	}

	public class DownloadService : IDownloadService
	{
	}
}

namespace SmartStore.Services.Directory
{
	public interface ICountryService
	{
		IList<Country> GetAllCountries(bool showHidden = false);
	}

	public class CountryService : ICountryService
	{
		private readonly IRepository<Country> _countries;

		public CountryService(IRepository<Country> countries)
		{
			_countries = countries;
		}

		public IList<Country> GetAllCountries(bool showHidden = false) => _countries.Table.Where(c => showHidden || c.Published).OrderBy(c => c.Name).ToList();
	}

	public interface IStateProvinceService
	{
	}

	public class StateProvinceService : IStateProvinceService
	{
	}

	public interface ICurrencyService
	{
	}

	public class CurrencyService : ICurrencyService
	{
	}
}

namespace SmartStore.Services.Shipping
{
	public interface IShippingService
	{
	}

	public class ShippingService : IShippingService
	{
	}
}

namespace SmartStore.Services.Stores
{
	public interface IStoreService
	{
	}

	public class StoreService : IStoreService
	{
	}
}

namespace SmartStore.Services.Customers
{
	public interface ICustomerService
	{
		Customer GetCustomerById(int customerId);
		Customer GetCustomerByUsername(string username);
		IList<CustomerRole> GetAllCustomerRoles(bool showHidden = false);
	}

	public class CustomerService : ICustomerService
	{
		private readonly IRepository<Customer> _customers;
		private readonly IRepository<CustomerRole> _roles;

		public CustomerService(IRepository<Customer> customers, IRepository<CustomerRole> roles)
		{
			_customers = customers;
			_roles = roles;
		}

		public Customer GetCustomerById(int customerId) => customerId == 0 ? null : _customers.GetById(customerId);
		public Customer GetCustomerByUsername(string username) => _customers.Table.FirstOrDefault(c => c.Username == username);
		public IList<CustomerRole> GetAllCustomerRoles(bool showHidden = false) => _roles.Table.Where(r => showHidden || r.Active).ToList();
	}

	/// <summary>Companies and their members (customised edition of the host).</summary>
	public interface ICompanyService
	{
		Company GetCompanyById(int companyId);
		CompanyMember GetMemberByCustomerId(int customerId);
		void UpdateCompany(Company company);
		void DeleteCompanyMember(CompanyMember member);
	}

	public class CompanyService : ICompanyService
	{
		private readonly IRepository<Company> _companies;
		private readonly IRepository<CompanyMember> _members;
		private readonly IEventPublisher _eventPublisher;

		public CompanyService(IRepository<Company> companies, IRepository<CompanyMember> members, IEventPublisher eventPublisher)
		{
			_companies = companies;
			_members = members;
			_eventPublisher = eventPublisher;
		}

		public Company GetCompanyById(int companyId) => companyId == 0 ? null : _companies.GetById(companyId);
		public CompanyMember GetMemberByCustomerId(int customerId) => _members.Table.FirstOrDefault(m => m.Customer_Id == customerId);

		public void UpdateCompany(Company company)
		{
			_companies.Update(company);
			_eventPublisher.EntityUpdated(company);
		}

		public void DeleteCompanyMember(CompanyMember member)
		{
			_members.Delete(member);
			_eventPublisher.EntityDeleted(member);
		}
	}

	public interface ICustomerActivityService
	{
		ActivityLog InsertActivity(string systemKeyword, string comment, params object[] commentParams);
	}

	public class CustomerActivityService : ICustomerActivityService
	{
		private readonly IRepository<ActivityLog> _logs;
		private readonly IWorkContext _workContext;

		public CustomerActivityService(IRepository<ActivityLog> logs, IWorkContext workContext)
		{
			_logs = logs;
			_workContext = workContext;
		}

		/// <summary>
		/// This stub inserts a log entry for any keyword it is given. SmartStore.NET first looks up
		/// the activity type by that keyword and returns null without logging when the type is
		/// missing or disabled.
		/// </summary>
		public ActivityLog InsertActivity(string systemKeyword, string comment, params object[] commentParams)
		{
			var log = new ActivityLog
			{
				ActivityLogTypeSystemName = systemKeyword,
				Comment = string.Format(comment, commentParams),
				CustomerId = _workContext.CurrentCustomer.Id,
				CreatedOnUtc = DateTime.UtcNow
			};
			_logs.Insert(log);
			return log;
		}
	}
}

namespace SmartStore
{
	public static class CustomerExtensions
	{
		/// <summary>
		/// This stub wraps each matching item on its own. SmartStore.NET nests the child items of a
		/// bundle under their parent item.
		/// </summary>
		public static IList<OrganizedShoppingCartItem> GetCartItems(this Customer customer, ShoppingCartType cartType = ShoppingCartType.ShoppingCart, int? storeId = null, bool includeHidden = true)
		{
			return customer.ShoppingCartItems
				.Where(x => x.ShoppingCartType == cartType && (!storeId.HasValue || x.StoreId == storeId.Value))
				.Where(x => includeHidden || x.Product == null || x.Product.Published)
				.OrderBy(x => x.Id)
				.Select(x => new OrganizedShoppingCartItem(x))
				.ToList();
		}
	}
}

namespace SmartStore.Services.Orders
{
	public interface IOrderService
	{
		Order GetOrderById(int orderId);
		Order GetOrderByNumber(string orderNumber);
		void InsertOrder(Order order);
	}

	public class OrderService : IOrderService
	{
		private readonly IRepository<Order> _orders;

		public OrderService(IRepository<Order> orders)
		{
			_orders = orders;
		}

		public Order GetOrderById(int orderId) => orderId == 0 ? null : _orders.GetById(orderId);
		public Order GetOrderByNumber(string orderNumber) => _orders.Table.FirstOrDefault(o => o.OrderNumber == orderNumber);
		public void InsertOrder(Order order) => _orders.Insert(order);
	}

	public interface IOrderProcessingService
	{
	}

	public class OrderProcessingService : IOrderProcessingService
	{
	}

	public class AddToCartContext
	{
		public Customer Customer { get; set; }
		public Product Product { get; set; }
		public NameValueCollection AttributeForm { get; set; }
		public string AttributesXml { get; set; }
		public ShoppingCartType CartType { get; set; }
		public decimal CustomerEnteredPrice { get; set; }
		public int Quantity { get; set; }
		public bool AddRequiredProducts { get; set; }
		public List<string> Warnings { get; set; } = new List<string>();
		public ShoppingCartItem Item { get; set; }
	}

	public interface IShoppingCartService
	{
		void AddToCart(AddToCartContext ctx);
		void DeleteShoppingCartItem(int shoppingCartItemId, bool resetCheckoutData = true, bool ensureOnlyActiveCheckoutAttributes = false, bool deleteChildCartItems = true);
	}

	/// <summary>The cart: builds the attributes XML from the form, lets consumers warn (AddingShoppingCartEvent), then adds the item.</summary>
	public class ShoppingCartService : IShoppingCartService
	{
		private readonly IRepository<ShoppingCartItem> _items;
		private readonly IProductAttributeParser _parser;
		private readonly IProductAttributeService _attributeService;
		private readonly ILocalizationService _localization;
		private readonly IDownloadService _downloadService;
		private readonly CatalogSettings _catalogSettings;
		private readonly IWorkContext _workContext;
		private readonly IStoreContext _storeContext;
		private readonly IEventPublisher _eventPublisher;

		public ShoppingCartService(IRepository<ShoppingCartItem> items, IProductAttributeParser parser, IProductAttributeService attributeService,
			ILocalizationService localization, IDownloadService downloadService, CatalogSettings catalogSettings,
			IWorkContext workContext, IStoreContext storeContext, IEventPublisher eventPublisher)
		{
			_items = items;
			_parser = parser;
			_attributeService = attributeService;
			_localization = localization;
			_downloadService = downloadService;
			_catalogSettings = catalogSettings;
			_workContext = workContext;
			_storeContext = storeContext;
			_eventPublisher = eventPublisher;
		}

		/// <summary>
		/// This stub runs no checks of its own beyond the warnings that AddingShoppingCartEvent
		/// handlers add, and it always inserts a new item. SmartStore.NET also checks the item with
		/// its own cart warnings and raises the quantity of an existing item that has the same
		/// product and attributes.
		/// </summary>
		public void AddToCart(AddToCartContext ctx)
		{
			var customer = ctx.Customer ?? _workContext.CurrentCustomer;
			if (ctx.AttributeForm != null)
				ctx.AttributesXml = ctx.AttributeForm.CreateSelectedAttributesXml(ctx.Product.Id, _attributeService.GetProductVariantAttributesByProductId(ctx.Product.Id),
					_parser, _localization, _downloadService, _catalogSettings, null, ctx.Warnings);

			var adding = new AddingShoppingCartEvent
			{
				Customer = customer,
				Product = ctx.Product,
				CartType = ctx.CartType,
				AttributesXml = ctx.AttributesXml,
				Quantity = ctx.Quantity,
				Warnings = ctx.Warnings
			};
			_eventPublisher.Publish(adding);
			if (ctx.Warnings.Any())
				return;

			ctx.Item = new ShoppingCartItem
			{
				Customer = customer,
				Product = ctx.Product,
				ShoppingCartType = ctx.CartType,
				StoreId = _storeContext.CurrentStore.Id,
				AttributesXml = ctx.AttributesXml,
				Quantity = ctx.Quantity,
				CustomerEnteredPrice = ctx.CustomerEnteredPrice,
				CreatedOnUtc = DateTime.UtcNow
			};
			_items.Insert(ctx.Item);
			_eventPublisher.EntityInserted(ctx.Item);
		}

		/// <summary>
		/// This stub ignores resetCheckoutData, ensureOnlyActiveCheckoutAttributes and
		/// deleteChildCartItems and deletes only the one item. SmartStore.NET uses these flags to
		/// reset the customer's checkout data and to delete the child items of a bundle.
		/// </summary>
		public void DeleteShoppingCartItem(int shoppingCartItemId, bool resetCheckoutData = true, bool ensureOnlyActiveCheckoutAttributes = false, bool deleteChildCartItems = true)
		{
			var item = _items.GetById(shoppingCartItemId);
			if (item == null)
				return;
			_items.Delete(item);
			_eventPublisher.EntityDeleted(item);
		}
	}
}

namespace SmartStore.Services.Seo
{
	public interface IUrlRecordService
	{
		UrlRecord GetBySlug(string slug);
		void SaveSlug<T>(T entity, string slug, int languageId) where T : BaseEntity, ISlugSupported;
	}

	public class UrlRecordService : IUrlRecordService
	{
		private readonly IRepository<UrlRecord> _urlRecords;

		/// <summary>
		/// The cache manager and SEO settings are ignored in this stub, so every slug lookup goes
		/// straight to the repository, unlike SmartStore.NET, which caches URL records.
		/// </summary>
		public UrlRecordService(SmartStore.Core.Caching.ICacheManager cacheManager, IRepository<UrlRecord> urlRecords, SeoSettings seoSettings)
		{
			_urlRecords = urlRecords;
		}

		public UrlRecord GetBySlug(string slug) => _urlRecords.Table.FirstOrDefault(u => u.Slug == slug);

		public void SaveSlug<T>(T entity, string slug, int languageId) where T : BaseEntity, ISlugSupported
		{
			var name = typeof(T).Name;
			var record = _urlRecords.Table.FirstOrDefault(u => u.EntityId == entity.Id && u.EntityName == name && u.LanguageId == languageId)
				?? new UrlRecord { EntityId = entity.Id, EntityName = name, LanguageId = languageId };
			record.Slug = slug;
			record.IsActive = true;
			_urlRecords.Update(record);
		}
	}

	public static class SeoExtensions
	{
		/// <summary>A slug for the entity, from seName or else name, not yet used by another entity.</summary>
		public static string ValidateSeName<T>(this T entity, string seName, string name, bool ensureNotEmpty, IUrlRecordService urlRecordService, SeoSettings seoSettings)
			where T : BaseEntity, ISlugSupported
		{
			var slug = SmartStore.Utilities.SeoHelper.GetSeName(seName.HasValue() ? seName : name, true, false);
			if (!slug.HasValue() && ensureNotEmpty)
				slug = entity.Id.ToString();
			var candidate = slug;
			for (var i = 2; ; i++)
			{
				var found = urlRecordService.GetBySlug(candidate);
				if (found == null || (found.EntityId == entity.Id && found.EntityName == typeof(T).Name))
					return candidate;
				candidate = slug + "-" + i;
			}
		}
	}
}

namespace SmartStore.Utilities
{
	public static class SeoHelper
	{
		/// <summary>
		/// Both flags are ignored in this stub. Any run of characters outside a-z and 0-9 becomes
		/// one hyphen, and hyphens at the ends are trimmed. For example, "Über Café" gives
		/// "-ber-caf-", which is trimmed to "ber-caf". SmartStore.NET uses the flags to
		/// transliterate or keep non-Western characters.
		/// </summary>
		public static string GetSeName(string name, bool convertNonWesternChars, bool allowUnicodeChars)
		{
			var slug = Regex.Replace((name ?? "").Trim().ToLowerInvariant(), "[^a-z0-9]+", "-");
			return slug.Trim('-');
		}
	}

	public static class CommonHelper
	{
		/// <summary>Maps a virtual path to a physical path (the web app's, else the current directory's).</summary>
		public static string MapPath(string path, bool findAppRoot = true)
		{
			if (System.Web.Hosting.HostingEnvironment.IsHosted)
				return System.Web.Hosting.HostingEnvironment.MapPath(path);
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('~', '/').Replace('/', Path.DirectorySeparatorChar));
		}
	}
}

namespace SmartStore.Services.Security
{
	public class DefaultPermissionRecord
	{
		public string CustomerRoleSystemName { get; set; }
		public IEnumerable<PermissionRecord> PermissionRecords { get; set; }
	}

	public interface IPermissionProvider
	{
		IEnumerable<PermissionRecord> GetPermissions();
		IEnumerable<DefaultPermissionRecord> GetDefaultPermissions();
	}

	public static class StandardPermissionProvider
	{
		private static PermissionRecord Record(string systemName) => new PermissionRecord { Name = systemName, SystemName = systemName, Category = "Standard" };

		public static readonly PermissionRecord DisplayPrices = Record("DisplayPrices");
		public static readonly PermissionRecord EnableShoppingCart = Record("EnableShoppingCart");
		public static readonly PermissionRecord EnableWishlist = Record("EnableWishlist");
		public static readonly PermissionRecord PublicStoreAllowNavigation = Record("PublicStoreAllowNavigation");
		public static readonly PermissionRecord ManageCustomers = Record("ManageCustomers");
		public static readonly PermissionRecord ManageLanguages = Record("ManageLanguages");
		public static readonly PermissionRecord ManageCountries = Record("ManageCountries");
		public static readonly PermissionRecord ManageMaintenance = Record("ManageMaintenance");
		public static readonly PermissionRecord ManageOrders = Record("ManageOrders");
		public static readonly PermissionRecord ManageCatalog = Record("ManageCatalog");
		public static readonly PermissionRecord ManageProduct = Record("ManageProduct");
		public static readonly PermissionRecord ManageNewsletterSubscribers = Record("ManageNewsletterSubscribers");
		public static readonly PermissionRecord ManagePaymentMethods = Record("ManagePaymentMethods");
		public static readonly PermissionRecord ManageActivityLog = Record("ManageActivityLog");
	}

	public interface IPermissionService
	{
		bool Authorize(PermissionRecord permission);
		bool Authorize(string permissionRecordSystemName);
		bool Authorize(string permissionRecordSystemName, Customer customer);
		void InstallPermissions(IPermissionProvider permissionProvider);
		void UninstallPermissions(IPermissionProvider permissionProvider);
	}

	/// <summary>Authorises the current customer by its roles; Administrators may do all.</summary>
	public class PermissionService : IPermissionService
	{
		private readonly IRepository<PermissionRecord> _records;
		private readonly IRepository<CustomerRole> _roles;
		private readonly IWorkContext _workContext;

		public PermissionService(IRepository<PermissionRecord> records, IRepository<CustomerRole> roles, IWorkContext workContext)
		{
			_records = records;
			_roles = roles;
			_workContext = workContext;
		}

		public bool Authorize(PermissionRecord permission) => permission != null && Authorize(permission.SystemName);
		public bool Authorize(string permissionRecordSystemName) => Authorize(permissionRecordSystemName, _workContext.CurrentCustomer);

		public bool Authorize(string permissionRecordSystemName, Customer customer)
		{
			if (customer == null || !permissionRecordSystemName.HasValue())
				return false;
			var roles = customer.CustomerRoles.Where(r => r.Active).ToList();
			if (roles.Any(r => r.SystemName == SystemCustomerRoleNames.Administrators))
				return true;
			var record = _records.Table.FirstOrDefault(r => r.SystemName == permissionRecordSystemName);
			return record != null && record.CustomerRoles.Any(r => roles.Contains(r));
		}

		public void InstallPermissions(IPermissionProvider permissionProvider)
		{
			foreach (var permission in permissionProvider.GetPermissions())
				Ensure(permission);

			foreach (var defaults in permissionProvider.GetDefaultPermissions())
			{
				var role = _roles.Table.FirstOrDefault(r => r.SystemName == defaults.CustomerRoleSystemName);
				if (role == null)
					_roles.Insert(role = new CustomerRole { Name = defaults.CustomerRoleSystemName, SystemName = defaults.CustomerRoleSystemName, Active = true });

				foreach (var permission in defaults.PermissionRecords)
				{
					var record = Ensure(permission);
					if (!record.CustomerRoles.Contains(role))
					{
						record.CustomerRoles.Add(role);
						_records.Update(record);
					}
				}
			}
		}

		public void UninstallPermissions(IPermissionProvider permissionProvider)
		{
			foreach (var permission in permissionProvider.GetPermissions())
			{
				var record = _records.Table.FirstOrDefault(r => r.SystemName == permission.SystemName);
				if (record != null)
					_records.Delete(record);
			}
		}

		private PermissionRecord Ensure(PermissionRecord permission)
		{
			var record = _records.Table.FirstOrDefault(r => r.SystemName == permission.SystemName);
			if (record == null)
				_records.Insert(record = new PermissionRecord { Name = permission.Name, SystemName = permission.SystemName, Category = permission.Category });
			return record;
		}
	}
}

namespace SmartStore.Services.Tasks
{
	public class TaskExecutionContext
	{
		public ScheduleTask ScheduleTask { get; set; }
	}

	public interface ITask
	{
		void Execute(TaskExecutionContext ctx);
	}

	public interface IScheduleTaskService
	{
		IList<ScheduleTask> GetAllTasks();
		ScheduleTask GetTaskById(int taskId);
		ScheduleTask GetTaskByType(string type);
		void InsertTask(ScheduleTask task);
		void UpdateTask(ScheduleTask task);
		void DeleteTask(ScheduleTask task);
		void RunTask(ScheduleTask task);
	}

	/// <summary>Schedule tasks; the stand-in has no timer: RunTask runs one now.</summary>
	public class ScheduleTaskService : IScheduleTaskService
	{
		private readonly IRepository<ScheduleTask> _tasks;

		public ScheduleTaskService(IRepository<ScheduleTask> tasks)
		{
			_tasks = tasks;
		}

		public IList<ScheduleTask> GetAllTasks() => _tasks.Table.OrderBy(t => t.Id).ToList();
		public ScheduleTask GetTaskById(int taskId) => _tasks.GetById(taskId);
		public ScheduleTask GetTaskByType(string type) => _tasks.Table.FirstOrDefault(t => t.Type == type);
		public void InsertTask(ScheduleTask task) => _tasks.Insert(task);
		public void UpdateTask(ScheduleTask task) => _tasks.Update(task);
		public void DeleteTask(ScheduleTask task) => _tasks.Delete(task);

		public void RunTask(ScheduleTask task)
		{
			task.LastStartUtc = DateTime.UtcNow;
			task.LastError = null;
			try
			{
				var type = Type.GetType(task.Type, true);
				((ITask)EngineContext.Current.Resolve(type)).Execute(new TaskExecutionContext { ScheduleTask = task });
			}
			catch (Exception ex)
			{
				task.LastError = ex.Message;
				throw;
			}
			finally
			{
				task.LastEndUtc = DateTime.UtcNow;
				_tasks.Update(task);
			}
		}
	}
}

namespace SmartStore.Services.Messages
{
	public class Token
	{
		public Token(string key, object value)
		{
			Key = key;
			Value = Convert.ToString(value);
		}

		public string Key { get; private set; }
		public string Value { get; private set; }
	}

	public class MessageTokensAddedEvent<T>
	{
		public MessageTokensAddedEvent(MessageTemplate message, IList<T> tokens)
		{
			Message = message;
			Tokens = tokens;
		}

		public MessageTemplate Message { get; private set; }
		public IList<T> Tokens { get; private set; }
	}

	public interface IQueuedEmailService
	{
		void InsertQueuedEmail(QueuedEmail queuedEmail);
	}

	/// <summary>Queues e-mails in the store; the stand-in sends none.</summary>
	public class QueuedEmailService : IQueuedEmailService
	{
		private readonly IRepository<QueuedEmail> _emails;

		public QueuedEmailService(IRepository<QueuedEmail> emails)
		{
			_emails = emails;
		}

		public void InsertQueuedEmail(QueuedEmail queuedEmail) => _emails.Insert(queuedEmail);
	}
}

namespace SmartStore.Core.Logging
{
	public interface ILogger
	{
	}

	public class NullLogger : ILogger
	{
	}
}

namespace SmartStore.Core.Caching
{
	public interface ICacheManager
	{
	}

	public class NullCache : ICacheManager
	{
		public static readonly NullCache Instance = new NullCache();
	}
}

namespace SmartStore.Services.Cms
{
	public interface IWidget
	{
		IList<string> GetWidgetZones();
	}
}
