// Stand-in for SmartStore.NET (engine; not the real product): an Autofac container built from the
// host's registrations and every IDependencyRegistrar of the plug-ins, request scopes, start-up tasks,
// and the first-start install of the host's data and of the plug-ins.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Web;
using Autofac;
using Autofac.Core.Lifetime;
using SmartStore.Core.Configuration;
using SmartStore.Core.Data;
using SmartStore.Core.Infrastructure.DependencyManagement;

namespace SmartStore.Core.Configuration
{
	/// <summary>Marks a settings class, loaded through the setting service.</summary>
	public interface ISettings
	{
	}
}

namespace SmartStore.Core.Infrastructure.DependencyManagement
{
	public interface IDependencyRegistrar
	{
		void Register(ContainerBuilder builder, ITypeFinder typeFinder, bool isActiveModule);
		int Order { get; }
	}
}

namespace SmartStore.Core.Infrastructure
{
	public interface IStartupTask
	{
		void Execute();
		int Order { get; }
	}

	public interface ITypeFinder
	{
		IEnumerable<Assembly> GetAssemblies();
		IEnumerable<Type> FindClassesOfType(Type assignTypeFrom, bool onlyConcreteClasses = true);
	}

	public class TypeFinder : ITypeFinder
	{
		private readonly Assembly[] _assemblies;

		public TypeFinder(IEnumerable<Assembly> assemblies)
		{
			_assemblies = assemblies.Distinct().ToArray();
		}

		public IEnumerable<Assembly> GetAssemblies() => _assemblies;

		public IEnumerable<Type> FindClassesOfType(Type assignTypeFrom, bool onlyConcreteClasses = true)
		{
			foreach (var type in _assemblies.SelectMany(a => a.GetTypes()))
			{
				if (!type.IsClass || (onlyConcreteClasses && type.IsAbstract) || type.IsGenericTypeDefinition)
					continue;
				if (assignTypeFrom.IsAssignableFrom(type)
					|| (assignTypeFrom.IsGenericTypeDefinition && type.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == assignTypeFrom)))
					yield return type;
			}
		}
	}

	public static class EngineContext
	{
		private static Engine _current;

		public static Engine Current
		{
			get
			{
				if (_current == null)
					throw new InvalidOperationException("The engine has not been initialized: call EngineContext.Initialize.");
				return _current;
			}
		}

		/// <summary>Builds a new engine (with its own in-memory store) over the given plug-in assemblies.</summary>
		public static Engine Initialize(params Assembly[] pluginAssemblies)
		{
			_current?.Dispose();
			_current = new Engine();
			_current.Start(pluginAssemblies);
			return _current;
		}
	}

	public class Engine : IDisposable
	{
		private static readonly HashSet<Type> _startupTasksRun = new HashSet<Type>();
		private static readonly AsyncLocal<ILifetimeScope> _scope = new AsyncLocal<ILifetimeScope>();
		private const string HttpScopeKey = "SmartStore.RequestScope";

		public IContainer Container { get; private set; }
		public MemoryStore Store { get; } = new MemoryStore();
		public ITypeFinder TypeFinder { get; private set; }

		/// <summary>The current request's scope, else the container.</summary>
		public ILifetimeScope Scope
		{
			get
			{
				var http = HttpContext.Current?.Items[HttpScopeKey] as ILifetimeScope;
				return http ?? _scope.Value ?? Container;
			}
		}

		public T Resolve<T>() => Scope.Resolve<T>();
		public object Resolve(Type type) => Scope.Resolve(type);
		public T ResolveUnregistered<T>() => (T)ResolveUnregistered(typeof(T));

		public object ResolveUnregistered(Type type)
		{
			var ctor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
			return ctor.Invoke(ctor.GetParameters().Select(p => Scope.Resolve(p.ParameterType)).ToArray());
		}

		/// <summary>Starts a request scope (one per HTTP request, one per test). Dispose it to end the request.</summary>
		public IDisposable BeginRequest()
		{
			var scope = Container.BeginLifetimeScope(MatchingScopeLifetimeTags.RequestLifetimeScopeTag);
			if (HttpContext.Current != null)
				HttpContext.Current.Items[HttpScopeKey] = scope;
			var previous = _scope.Value;
			_scope.Value = scope;
			return new RequestEnd(() =>
			{
				_scope.Value = previous;
				if (HttpContext.Current != null)
					HttpContext.Current.Items.Remove(HttpScopeKey);
				scope.Dispose();
			});
		}

		internal void Start(Assembly[] pluginAssemblies)
		{
			// Only this assembly and the plug-in assemblies passed in are scanned. The real host's
			// type finder instead searches the assemblies it loads from its bin folder.
			TypeFinder = new TypeFinder(new[] { typeof(Engine).Assembly }.Concat(pluginAssemblies));
			var builder = new ContainerBuilder();
			builder.RegisterInstance(this);
			builder.RegisterInstance(Store);
			builder.RegisterInstance(TypeFinder).As<ITypeFinder>();

			foreach (var registrar in TypeFinder.FindClassesOfType(typeof(IDependencyRegistrar))
				.Select(t => (IDependencyRegistrar)Activator.CreateInstance(t)).OrderBy(r => r.Order))
				registrar.Register(builder, TypeFinder, true);

			foreach (var type in TypeFinder.FindClassesOfType(typeof(ISettings)))
			{
				var settingsType = type;
				builder.Register(c => c.Resolve<SmartStore.Services.Configuration.ISettingService>().LoadSetting(settingsType))
					.As(settingsType).InstancePerLifetimeScope();
			}

			foreach (var assembly in pluginAssemblies)
			{
				foreach (var type in new TypeFinder(new[] { assembly }).FindClassesOfType(typeof(object)))
				{
					if (type.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(Events.IConsumer<>)))
						builder.RegisterType(type).AsImplementedInterfaces().InstancePerRequest();
					else if (typeof(Plugins.IPlugin).IsAssignableFrom(type))
					{
						var descriptor = Plugins.PluginDescriptor.Read(type);
						builder.RegisterType(type).AsSelf().InstancePerRequest().OnActivated(e => ((Plugins.IPlugin)e.Instance).PluginDescriptor = descriptor);
					}
					else if (typeof(System.Web.Mvc.IController).IsAssignableFrom(type) || typeof(System.Web.Http.Controllers.IHttpController).IsAssignableFrom(type)
						|| typeof(SmartStore.Services.Tasks.ITask).IsAssignableFrom(type) || typeof(Plugins.IProvider).IsAssignableFrom(type))
						builder.RegisterType(type).AsSelf().InstancePerRequest();
				}
			}

			Container = builder.Build();

			lock (_startupTasksRun)
			{
				foreach (var task in TypeFinder.FindClassesOfType(typeof(IStartupTask))
					.Where(t => !_startupTasksRun.Contains(t))
					.Select(t => (IStartupTask)Activator.CreateInstance(t)).OrderBy(t => t.Order))
				{
					task.Execute();
					_startupTasksRun.Add(task.GetType());
				}
			}

			using (BeginRequest())
			{
				// Every plug-in found is installed on each start. In the real host, a plug-in is
				// installed only when an administrator installs it, and later starts only load it.
				SmartStore.Data.Setup.HostDataSeeder.Seed(Store);
				foreach (var plugin in TypeFinder.FindClassesOfType(typeof(Plugins.IPlugin)))
					((Plugins.IPlugin)Resolve(plugin)).Install();
			}
		}

		public void Dispose()
		{
			Container?.Dispose();
		}

		private class RequestEnd : IDisposable
		{
			private readonly Action _end;
			public RequestEnd(Action end) { _end = end; }
			public void Dispose() => _end();
		}
	}
}
