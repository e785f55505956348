using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Http.Dependencies;
using System.Web.Mvc;
using System.Web.Routing;
using Autofac;
using Newtonsoft.Json;
using SmartStore.Core.Infrastructure;
using SmartStore.Web.Framework.Routing;

namespace Renravia.SportCenter.Example
{
    /// <summary>
    /// The example host: starts the engine over the plug-in, maps the plug-in's routes, Web API and the
    /// host's admin pages, and opens one request scope per HTTP request.
    /// </summary>
    public class MvcApplication : HttpApplication
    {
        private const string RequestEndKey = "Example.RequestEnd";

        protected void Application_Start()
        {
            // The engine must exist before any route provider, resolver or controller factory
            // below uses it.
            var engine = EngineContext.Initialize(typeof(Plugin).Assembly);

            // Web API first: its route must win over the MVC routes.
            GlobalConfiguration.Configure(config =>
            {
                config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{id}", new { id = RouteParameter.Optional });
                config.DependencyResolver = new ScopeDependencyResolver();
                // Without the XML formatter, responses are JSON whatever the Accept header asks
                // for.
                config.Formatters.Remove(config.Formatters.XmlFormatter);
                // Entity graphs with back-references are serialized without the loop instead of
                // throwing.
                config.Formatters.JsonFormatter.SerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            });

            var routes = RouteTable.Routes;
            // Keeps .axd handler requests out of MVC routing.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            // Providers are created with Activator, so each needs a public parameterless
            // constructor and gets no injected services. Higher Priority registers first, so its
            // routes match first.
            foreach (var provider in engine.TypeFinder.FindClassesOfType(typeof(IRouteProvider))
                .Select(t => (IRouteProvider)Activator.CreateInstance(t)).OrderByDescending(p => p.Priority))
                provider.RegisterRoutes(routes);

            // Restricting these routes to the host's Controllers namespace keeps plug-in
            // controllers of the same name from matching them.
            var adminNamespaces = new[] { typeof(MvcApplication).Namespace + ".Controllers" };
            routes.MapRoute("Admin", "Admin/{controller}/{action}/{id}", new { controller = "Home", action = "Index", id = UrlParameter.Optional }, adminNamespaces)
                .DataTokens["area"] = "Admin";
            routes.MapRoute("Root", "", new { controller = "Home", action = "Index" }, adminNamespaces)
                .DataTokens["area"] = "Admin";

            ControllerBuilder.Current.SetControllerFactory(new ScopeControllerFactory());
            GlobalFilters.Filters.Add(new CanonicalRouteNamesFilter());
            // Only PluginViewEngine remains, so views are never found through the default Web
            // Forms or Razor engines.
            ViewEngines.Engines.Clear();
            ViewEngines.Engines.Add(new PluginViewEngine());
        }

        protected void Application_BeginRequest()
        {
            // One scope per request, kept in Items until Application_EndRequest disposes it.
            Context.Items[RequestEndKey] = EngineContext.Current.BeginRequest();
        }

        /// <summary>
        /// The cast and null check tolerate a request for which BeginRequest stored nothing
        /// disposable.
        /// </summary>
        protected void Application_EndRequest()
        {
            (Context.Items[RequestEndKey] as IDisposable)?.Dispose();
        }
    }

    /// <summary>MVC controllers from the request scope (the plug-in's are registered there), else built from it.</summary>
    public class ScopeControllerFactory : DefaultControllerFactory
    {
        protected override IController GetControllerInstance(RequestContext requestContext, Type controllerType)
        {
            // A null type means no controller matched; the base factory turns that into a 404.
            if (controllerType == null)
                return base.GetControllerInstance(requestContext, controllerType);
            var engine = EngineContext.Current;
            // Types not registered in the scope are still built from it, with their dependencies
            // resolved there.
            return (IController)(engine.Scope.ResolveOptional(controllerType) ?? engine.ResolveUnregistered(controllerType));
        }
    }

    /// <summary>Web API services and controllers from the request scope; Web API's own defaults otherwise.</summary>
    public class ScopeDependencyResolver : System.Web.Http.Dependencies.IDependencyResolver
    {
        /// <summary>
        /// Returning null tells Web API to fall back to its own default for that service.
        /// </summary>
        public object GetService(Type serviceType) => EngineContext.Current.Scope.ResolveOptional(serviceType);

        /// <summary>
        /// Autofac resolves IEnumerable&lt;T&gt; to an empty sequence when nothing is registered.
        /// </summary>
        public IEnumerable<object> GetServices(Type serviceType)
            => (IEnumerable<object>)EngineContext.Current.Scope.Resolve(typeof(IEnumerable<>).MakeGenericType(serviceType));

        public IDependencyScope BeginScope() => this; // the scope is the HTTP request's (Application_BeginRequest)

        /// <summary>
        /// Nothing to release here: the request scope is disposed in Application_EndRequest.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>Finds a plug-in's views under ~/Plugins/{area}/Views (its routes name the plug-in as area).</summary>
    public class PluginViewEngine : RazorViewEngine
    {
        public PluginViewEngine()
        {
            // {0} is the view, {1} the controller and {2} the area. Prepending these makes plug-in
            // folders win over the default area paths.
            var plugin = new[] { "~/Plugins/{2}/Views/{1}/{0}.cshtml", "~/Plugins/{2}/Views/Shared/{0}.cshtml" };
            AreaViewLocationFormats = plugin.Concat(AreaViewLocationFormats).ToArray();
            AreaPartialViewLocationFormats = plugin.Concat(AreaPartialViewLocationFormats).ToArray();
            AreaMasterLocationFormats = plugin.Concat(AreaMasterLocationFormats).ToArray();
        }
    }

    /// <summary>
    /// File names are case-sensitive here: put the controller's and action method's own names into the
    /// route data before the view is looked up (a request for /admin/home/index finds Home/Index.cshtml).
    /// </summary>
    public class CanonicalRouteNamesFilter : IActionFilter
    {
        public void OnActionExecuting(ActionExecutingContext c)
        {
            c.RouteData.Values["controller"] = c.ActionDescriptor.ControllerDescriptor.ControllerName;
            var method = (c.ActionDescriptor as ReflectedActionDescriptor)?.MethodInfo; // ActionName is the name as requested
            if (method == null)
                return;
            // An ActionName attribute wins over the method name, so the view lookup uses the name
            // the action declares.
            var renamed = (System.Web.Mvc.ActionNameAttribute)Attribute.GetCustomAttribute(method, typeof(System.Web.Mvc.ActionNameAttribute));
            c.RouteData.Values["action"] = renamed != null ? renamed.Name : method.Name;
        }

        public void OnActionExecuted(ActionExecutedContext c)
        {
        }
    }
}
