/*
 * Admin pages of the example host, which get their services from EngineContext.Current rather than
 * through constructors. HomeController lists products and companies, plus the system name of each
 * IConfigurable type. PluginController turns a system name into a configurable plug-in or provider
 * and hands that object's configuration route to the view. EntityEditController runs a generic
 * edit page. Its GET publishes TabStripCreated so handlers can add tabs, and its POST binds each
 * tab's posted model into CustomProperties and publishes ModelBoundEvent with the entity and the
 * form. ScheduleTaskController lists the tasks and runs one on request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.Mvc;
using SmartStore.Core;
using SmartStore.Core.Data;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Customers;
using SmartStore.Core.Events;
using SmartStore.Core.Infrastructure;
using SmartStore.Core.Plugins;
using SmartStore.Services.Tasks;
using SmartStore.Web.Framework.Events;
using SmartStore.Web.Framework.Mvc;
using SmartStore.Web.Framework.UI;

namespace Renravia.SportCenter.Example.Controllers
{
    /// <summary>The host's start page: products, companies, and the configurable plug-in and providers.</summary>
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            var engine = EngineContext.Current;
            // Both lists are ordered by Id and loaded in full into the ViewBag.
            ViewBag.Products = engine.Resolve<IRepository<Product>>().Table.OrderBy(p => p.Id).ToList();
            ViewBag.Companies = engine.Resolve<IRepository<Company>>().Table.OrderBy(c => c.Id).ToList();
            // For each IConfigurable type, the name comes from its SystemNameAttribute; failing
            // that, it comes from the plug-in descriptor whose PluginType is that type. First
            // throws if a type has neither, and the whole page fails.
            ViewBag.Configurable = engine.TypeFinder.FindClassesOfType(typeof(IConfigurable))
                .Select(t => t.GetCustomAttribute<SystemNameAttribute>()?.Name ?? engine.Resolve<IPluginFinder>().GetPluginDescriptors().First(d => d.PluginType == t).SystemName)
                .ToList();
            return View();
        }
    }

    /// <summary>Renders the configure route of the plug-in or of one of its providers.</summary>
    public class PluginController : Controller
    {
        // GET shows the configure page; its form posts back here and the child action then runs as POST.
        public ActionResult ConfigurePlugin(string systemName)
        {
            var finder = EngineContext.Current.Resolve<IPluginFinder>();
            // The name is tried as a plug-in first and then as a provider. A name that matches
            // neither leaves type null.
            var type = finder.GetPluginDescriptorBySystemName(systemName)?.PluginType ?? finder.GetProviderTypeBySystemName(systemName);
            // The type is resolved from the container. A type that does not implement
            // IConfigurable also ends in the 404 below.
            var configurable = type == null ? null : EngineContext.Current.Resolve(type) as IConfigurable;
            if (configurable == null)
                return HttpNotFound("No configurable plug-in or provider " + systemName);

            // The view receives the three route parts separately, together with the system name it
            // was asked for.
            configurable.GetConfigurationRoute(out var actionName, out var controllerName, out var routeValues);
            ViewBag.SystemName = systemName;
            ViewBag.ActionName = actionName;
            ViewBag.ControllerName = controllerName;
            ViewBag.RouteValues = routeValues;
            return View();
        }
    }

    /// <summary>An admin edit page as plug-ins extend it: tabs from TabStripCreated, CustomProperties bound on save.</summary>
    public class EditModel : TabbableModel
    {
        public string Name { get; set; }
        public IList<TabItem> Tabs { get; set; }
    }

    /// <summary>
    /// Shared edit controller for any entity type. Each subclass supplies only the tab strip name
    /// that event handlers use to decide which tabs to add.
    /// </summary>
    public abstract class EntityEditController<TEntity> : Controller where TEntity : BaseEntity
    {
        /// <summary>
        /// A posted key such as "CustomProperties[Foo].__Type__" has these two parts around the tab
        /// key "Foo".
        /// </summary>
        private const string Prefix = "CustomProperties[", TypeSuffix = "].__Type__";
        private readonly string _tabStripName;

        protected EntityEditController(string tabStripName)
        {
            _tabStripName = tabStripName;
        }

        public ActionResult Edit(int id)
        {
            var entity = EngineContext.Current.Resolve<IRepository<TEntity>>().GetById(id);
            if (entity == null)
                return HttpNotFound();

            // The entity is read as dynamic. It must have a Name property, or this line throws at
            // runtime.
            var model = new EditModel { Id = id, Name = ((dynamic)entity).Name };
            // Handlers of this event fill its ItemFactory, so the tabs are read only after Publish
            // returns.
            var tabStrip = new TabStripCreated(_tabStripName, model);
            EngineContext.Current.Resolve<IEventPublisher>().Publish(tabStrip);
            model.Tabs = tabStrip.ItemFactory.Items;
            ViewBag.Title = typeof(TEntity).Name + " " + id;
            return View("Edit", model);
        }

        // Each tab names its model's type in CustomProperties[KEY].__Type__; its fields are bound into that type.
        [HttpPost]
        public ActionResult Edit(int id, FormCollection form)
        {
            var entity = EngineContext.Current.Resolve<IRepository<TEntity>>().GetById(id);
            if (entity == null)
                return HttpNotFound();

            var model = new EditModel { Id = id, Name = ((dynamic)entity).Name };
            // Only keys that both start with the prefix and end with the type suffix are treated
            // as tab models. All other form fields are left to the binders.
            foreach (var typeKey in form.AllKeys.Where(k => k.StartsWith(Prefix) && k.EndsWith(TypeSuffix)))
            {
                var typeName = form[typeKey];
                // An assembly-qualified name resolves through Type.GetType. Otherwise every
                // assembly the engine knows is searched. First throws if no assembly has the type.
                var type = Type.GetType(typeName) ?? EngineContext.Current.TypeFinder.GetAssemblies().Select(a => a.GetType(typeName)).First(t => t != null);
                // ModelName keeps the closing bracket: "CustomProperties[Foo].__Type__" minus the
                // 10-character suffix, plus one, gives "CustomProperties[Foo]". Fields posted
                // under that prefix are bound into the type.
                var context = new ModelBindingContext
                {
                    ModelMetadata = ModelMetadataProviders.Current.GetMetadataForType(null, type),
                    ModelName = typeKey.Substring(0, typeKey.Length - TypeSuffix.Length + 1),
                    ModelState = ModelState,
                    ValueProvider = ValueProvider
                };
                // The key between the brackets becomes the dictionary key. Substring(17, length −
                // 17 − 10) turns "CustomProperties[Foo].__Type__" into "Foo". A repeated key
                // overwrites the earlier value.
                model.CustomProperties[typeKey.Substring(Prefix.Length, typeKey.Length - Prefix.Length - TypeSuffix.Length)] = ModelBinders.Binders.GetBinder(type).BindModel(ControllerContext, context);
            }
            // Handlers save what they need from the bound properties. The controller itself writes
            // nothing back to the entity.
            EngineContext.Current.Resolve<IEventPublisher>().Publish(new ModelBoundEvent(model, entity, form));
            // Redirects to the GET page with saved=true, so a browser refresh does not post the
            // form again.
            return RedirectToAction("Edit", new { id, saved = true });
        }
    }

    public class ProductController : EntityEditController<Product>
    {
        public ProductController() : base("product-edit")
        {
        }
    }

    public class CompanyController : EntityEditController<Company>
    {
        public CompanyController() : base("company-edit")
        {
        }
    }

    /// <summary>Schedule tasks; the stand-in has no timer, so "Run now" is how a task runs.</summary>
    public class ScheduleTaskController : Controller
    {
        public ActionResult List()
        {
            return View(EngineContext.Current.Resolve<IScheduleTaskService>().GetAllTasks());
        }

        [HttpPost]
        public ActionResult RunNow(int id)
        {
            var service = EngineContext.Current.Resolve<IScheduleTaskService>();
            try
            {
                // The task is run synchronously within this request.
                service.RunTask(service.GetTaskById(id));
            }
            catch (Exception)
            {
                // kept in the task's LastError, shown by the list
            }
            // The page returns to the list whether the task succeeded or threw.
            return RedirectToAction("List");
        }
    }
}
