// Stand-in for SmartStore.NET's web framework (not the real product): models, controllers, tabs,
// menus and Web API bases, only the members the plug-in and the example host use. Web API
// authentication and AdminAuthorize are plain here: they let every request through.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;
using SmartStore.Collections;
using SmartStore.Core;
using SmartStore.Core.Data;
using SmartStore.Core.Infrastructure;
using SmartStore.Services.Localization;

namespace SmartStore.Web.Framework
{
	/// <summary>A display name looked up in the localization resources.</summary>
	public class SmartResourceDisplayNameAttribute : DisplayNameAttribute
	{
		private readonly string _name;

		public SmartResourceDisplayNameAttribute(string resourceKey, string name = null)
		{
			ResourceKey = resourceKey;
			_name = name;
		}

		public string ResourceKey { get; private set; }

		public override string DisplayName
		{
			get
			{
				var value = EngineContext.Current.Resolve<ILocalizationService>().GetResource(ResourceKey);
				return value == ResourceKey && _name != null ? _name : value;
			}
		}
	}
}

namespace SmartStore.Web.Framework.Mvc
{
	public abstract class ModelBase
	{
		public Dictionary<string, object> CustomProperties { get; set; } = new Dictionary<string, object>();
	}

	public abstract class EntityModelBase : ModelBase
	{
		public virtual int Id { get; set; }
	}

	public abstract class TabbableModel : EntityModelBase
	{
	}
}

namespace SmartStore.Web.Framework.Controllers
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
	public class AdminAuthorizeAttribute : FilterAttribute, IAuthorizationFilter
	{
		public void OnAuthorization(AuthorizationContext filterContext)
		{
		}
	}

	public abstract class SmartController : Controller
	{
		protected string T(string resourceKey, params object[] args)
		{
			var value = EngineContext.Current.Resolve<ILocalizationService>().GetResource(resourceKey);
			return args.Length == 0 ? value : string.Format(value, args);
		}

		/// <summary>
		/// In this stub the result is a plain 403 status result, whereas SmartStore's controller
		/// sends the user on to its access-denied page.
		/// </summary>
		protected ActionResult AccessDeniedView()
		{
			return new HttpStatusCodeResult(HttpStatusCode.Forbidden, "Access denied");
		}
	}

	public abstract class PluginControllerBase : SmartController
	{
	}
}

namespace SmartStore.Web.Framework.UI
{
	public class MenuItem
	{
		public string Id { get; set; }
		public string Text { get; set; }
		public string ResKey { get; set; }
		public string Icon { get; set; }
		public bool Visible { get; set; } = true;
		public string ActionName { get; set; }
		public string ControllerName { get; set; }
		public RouteValueDictionary RouteValues { get; set; } = new RouteValueDictionary();

		public MenuItemBuilder ToBuilder() => new MenuItemBuilder(this);
	}

	public class MenuItemBuilder
	{
		private readonly MenuItem _item;

		public MenuItemBuilder(MenuItem item)
		{
			_item = item;
		}

		public MenuItemBuilder Id(string id) { _item.Id = id; return this; }
		public MenuItemBuilder Text(string text) { _item.Text = text; return this; }
		public MenuItemBuilder ResKey(string resKey) { _item.ResKey = resKey; return this; }
		public MenuItemBuilder Icon(string icon) { _item.Icon = icon; return this; }

		public MenuItemBuilder Action(string actionName, string controllerName, object routeValues)
		{
			_item.ActionName = actionName;
			_item.ControllerName = controllerName;
			_item.RouteValues = new RouteValueDictionary(routeValues);
			return this;
		}

		public MenuItem ToItem() => _item;
	}

	/// <summary>A plug-in's part of the admin menu.</summary>
	public abstract class AdminMenuProvider
	{
		public void BuildMenu(TreeNode<MenuItem> pluginsNode) => BuildMenuCore(pluginsNode);

		protected abstract void BuildMenuCore(TreeNode<MenuItem> pluginsNode);

		public virtual int Ordinal => 0;

		/// <summary>The host's admin menu, then every provider's part of it.</summary>
		public static TreeNode<MenuItem> BuildAdminMenu(ITypeFinder typeFinder)
		{
			var root = new TreeNode<MenuItem>(new MenuItem { Id = "root", Text = "Admin" });
			foreach (var id in new[] { "catalog", "sales", "users", "promotions", "cms", "configuration", "system", "plugins" })
				root.Append(new MenuItem { Id = id, Text = char.ToUpper(id[0]) + id.Substring(1) });
			foreach (var id in new[] { "orders", "bestsellers", "flopsellers", "returnrequests" })
				root.Children.First(n => n.Value.Id == "sales").Append(new MenuItem { Id = id, Text = id });
			foreach (var id in new[] { "customers", "companies", "customer-roles", "customer-reports", "external-auth" })
				root.Children.First(n => n.Value.Id == "users").Append(new MenuItem { Id = id, Text = id });

			var pluginsNode = root.Children.First(n => n.Value.Id == "plugins");
			foreach (var provider in typeFinder.FindClassesOfType(typeof(AdminMenuProvider))
				.Select(t => (AdminMenuProvider)Activator.CreateInstance(t)).OrderBy(p => p.Ordinal))
				provider.BuildMenu(pluginsNode);
			return root;
		}
	}

	public class TabItem
	{
		public string Text { get; set; }
		public string Name { get; set; }
		public string Icon { get; set; }
		public string RouteName { get; set; }
		public RouteValueDictionary RouteValues { get; set; }
		public bool Ajax { get; set; }
		public RouteValueDictionary LinkHtmlAttributes { get; set; }
	}

	public class TabItemBuilder
	{
		public TabItemBuilder(TabItem item)
		{
			Item = item;
		}

		public TabItem Item { get; private set; }

		public TabItemBuilder Text(string value) { Item.Text = value; return this; }
		public TabItemBuilder Name(string value) { Item.Name = value; return this; }
		public TabItemBuilder Icon(string value) { Item.Icon = value; return this; }
		public TabItemBuilder LinkHtmlAttributes(object attributes) { Item.LinkHtmlAttributes = new RouteValueDictionary(attributes); return this; }
		public TabItemBuilder Ajax(bool value = true) { Item.Ajax = value; return this; }

		public TabItemBuilder Route(string routeName, object routeValues)
		{
			Item.RouteName = routeName;
			Item.RouteValues = new RouteValueDictionary(routeValues);
			return this;
		}
	}

	public class TabFactory
	{
		public IList<TabItem> Items { get; } = new List<TabItem>();

		public TabItemBuilder Add()
		{
			var item = new TabItem();
			Items.Add(item);
			return new TabItemBuilder(item);
		}
	}
}

namespace SmartStore.Web.Framework.Events
{
	using SmartStore.Web.Framework.Mvc;
	using SmartStore.Web.Framework.UI;

	/// <summary>Published when a tab strip is rendered; consumers add tabs.</summary>
	public class TabStripCreated
	{
		public TabStripCreated(string tabStripName, object model)
		{
			TabStripName = tabStripName;
			Model = model;
		}

		public string TabStripName { get; private set; }
		public object Model { get; private set; }
		public TabFactory ItemFactory { get; } = new TabFactory();
	}

	/// <summary>Published after an admin form was bound; EntityModel is the saved entity.</summary>
	public class ModelBoundEvent
	{
		public ModelBoundEvent(TabbableModel boundModel, object entityModel, FormCollection form)
		{
			BoundModel = boundModel;
			EntityModel = entityModel;
			Form = form;
		}

		public TabbableModel BoundModel { get; private set; }
		public object EntityModel { get; private set; }
		public FormCollection Form { get; private set; }
	}

	/// <summary>Lets consumers add view data to a storefront view (customised edition of the host).</summary>
	public class ViewDataAppend
	{
		public ViewDataAppend(string viewName, int productId)
		{
			ViewName = viewName;
			ProductId = productId;
		}

		public string ViewName { get; private set; }
		public int ProductId { get; private set; }
		public IDictionary<string, object> ViewData { get; } = new Dictionary<string, object>();

		public void AddViewData(string key, object value) => ViewData[key] = value;
	}
}

namespace SmartStore.Collections
{
	public class TreeNode<T>
	{
		private readonly List<TreeNode<T>> _children = new List<TreeNode<T>>();

		public TreeNode(T value)
		{
			Value = value;
		}

		public T Value { get; private set; }
		public TreeNode<T> Parent { get; private set; }
		public IReadOnlyList<TreeNode<T>> Children => _children;
		public TreeNode<T> Root => Parent == null ? this : Parent.Root;

		public TreeNode<T> Append(T value)
		{
			var node = new TreeNode<T>(value) { Parent = this };
			_children.Add(node);
			return node;
		}
	}
}

namespace SmartStore.Web.Framework.WebApi.Security
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
	public class WebApiAuthenticateAttribute : System.Web.Http.Filters.AuthorizationFilterAttribute
	{
		public string Permission { get; set; }
	}
}

namespace SmartStore.Web.Framework.WebApi.OData
{
	/// <summary>
	/// This stub attribute adds no behaviour: it overrides nothing, so OData query options such as
	/// $filter, $top or $skip are not applied to the returned IQueryable and PagingOptional is
	/// ignored. SmartStore's attribute applies those query options to the result.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
	public class WebApiQueryableAttribute : System.Web.Http.Filters.ActionFilterAttribute
	{
		public bool PagingOptional { get; set; }
	}
}

namespace SmartStore.Web.Framework.WebApi
{
	public static class ApiControllerExtensions
	{
		public static HttpResponseException ExceptionInvalidModelState(this ApiController controller)
		{
			return new HttpResponseException(controller.Request.CreateErrorResponse(HttpStatusCode.BadRequest, controller.ModelState));
		}
	}

	/// <summary>List, get, post, put and delete of one entity type over its repository.</summary>
	public abstract class WebApiEntityController<TEntity, TService> : ApiController where TEntity : BaseEntity
	{
		protected IRepository<TEntity> Repository => EngineContext.Current.Resolve<IRepository<TEntity>>();
		protected TService Service => EngineContext.Current.Resolve<TService>();

		public virtual IQueryable<TEntity> Get() => Repository.Table;

		public virtual IHttpActionResult Get(int id)
		{
			var entity = Repository.GetById(id);
			return entity == null ? (IHttpActionResult)NotFound() : Ok(entity);
		}

		public virtual IHttpActionResult Post(TEntity entity)
		{
			if (entity == null || !ModelState.IsValid)
				return BadRequest(ModelState);
			entity.Id = 0;
			Repository.Insert(entity);
			return Ok(entity);
		}

		public virtual IHttpActionResult Put(int id, TEntity entity)
		{
			var current = Repository.GetById(id);
			if (entity == null || current == null)
				return NotFound();
			// the posted values, but for the id and the related entities
			foreach (var prop in typeof(TEntity).GetProperties().Where(p => p.CanWrite && p.Name != "Id" && !typeof(BaseEntity).IsAssignableFrom(p.PropertyType)
				&& (p.PropertyType == typeof(string) || !typeof(System.Collections.IEnumerable).IsAssignableFrom(p.PropertyType))))
				prop.SetValue(current, prop.GetValue(entity));
			Repository.Update(current);
			return Ok(current);
		}

		public virtual IHttpActionResult Delete(int id)
		{
			var entity = Repository.GetById(id);
			if (entity == null)
				return NotFound();
			Repository.Delete(entity);
			return StatusCode(HttpStatusCode.NoContent);
		}
	}
}

namespace SmartStore.Web.Framework.Routing
{
	/// <summary>A plug-in's routes, mapped by the host at start.</summary>
	public interface IRouteProvider
	{
		void RegisterRoutes(RouteCollection routes);
		int Priority { get; }
	}
}
