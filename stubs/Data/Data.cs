// Stand-in for SmartStore.NET (data layer; not the real product). There is no database here: every
// repository and the host's SmartObjectContext share one in-memory store per engine, which assigns ids
// and keeps navigation properties, foreign-key ids and back-references in step, as EF would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using SmartStore.Core.Infrastructure;

namespace SmartStore.Core.Data
{
	public interface IRepository<T> where T : BaseEntity
	{
		IQueryable<T> Table { get; }
		T GetById(object id);
		void Insert(T entity);
		void InsertRange(IEnumerable<T> entities, int batchSize = 100);
		void Update(T entity);
		void UpdateRange(IEnumerable<T> entities);
		void Delete(T entity);
		void DeleteRange(IEnumerable<T> entities);
		bool AutoCommitEnabled { get; set; }
	}

	public interface IDbContext
	{
		int SaveChanges();
	}

	public static class RepositoryExtensions
	{
		public static T GetFirst<T>(this IRepository<T> rs, Expression<Func<T, bool>> predicate) where T : BaseEntity
		{
			return rs.Table.FirstOrDefault(predicate);
		}

		public static IQueryable<T> Where<T>(this IRepository<T> rs, Expression<Func<T, bool>> predicate) where T : BaseEntity
		{
			return rs.Table.Where(predicate);
		}
	}

	public class DataSettings
	{
		private static readonly DataSettings _current = new DataSettings
		{
			// never opened: there is no SQL Server here
			DataConnectionString = "Data Source=(none);Initial Catalog=SmartStore;Integrated Security=True"
		};

		public static DataSettings Current => _current;
		public string DataConnectionString { get; set; }
	}

	/// <summary>The in-memory store of one engine.</summary>
	public class MemoryStore
	{
		private readonly Dictionary<Type, List<BaseEntity>> _sets = new Dictionary<Type, List<BaseEntity>>();
		private readonly Dictionary<Type, int> _lastIds = new Dictionary<Type, int>();
		private readonly object _lock = new object();

		public static MemoryStore Current => EngineContext.Current.Store;

		public List<BaseEntity> Set(Type type)
		{
			lock (_lock)
			{
				if (!_sets.TryGetValue(type, out var list))
					_sets[type] = list = new List<BaseEntity>();
				return list;
			}
		}

		/// <summary>
		/// Unlike an EF query, which runs against the database each time it is enumerated, this
		/// copies the set at call time. Entities saved or removed later do not show in a query
		/// taken earlier, and the filters run as LINQ to Objects, so no translation limits apply.
		/// </summary>
		public IQueryable<T> Query<T>() where T : BaseEntity
		{
			lock (_lock)
				return Set(typeof(T)).Cast<T>().ToList().AsQueryable();
		}

		public BaseEntity Find(Type type, int id)
		{
			lock (_lock)
				return Set(type).FirstOrDefault(x => x.Id == id);
		}

		public bool Contains(BaseEntity entity) => Set(entity.GetType()).Contains(entity);

		/// <summary>Inserts or updates an entity with the new entities it refers to.</summary>
		public void Save(BaseEntity entity)
		{
			lock (_lock)
				Save(entity, new HashSet<object>());
		}

		public void Remove(BaseEntity entity)
		{
			lock (_lock)
			{
				Set(entity.GetType()).Remove(entity);
				// out of every collection that holds it, its parent's among them
				foreach (var list in _sets.Values)
					foreach (var other in list)
						foreach (var coll in Collections(other.GetType()).Where(c => ElementType(c).IsInstanceOfType(entity)))
							RemoveFrom(coll.GetValue(other), entity);
			}
		}

		private static void RemoveFrom(object collection, object item)
		{
			var remove = collection?.GetType().GetMethod("Remove", new[] { item.GetType() })
				?? collection?.GetType().GetMethods().FirstOrDefault(m => m.Name == "Remove" && m.GetParameters().Length == 1);
			if (remove != null && remove.GetParameters()[0].ParameterType.IsInstanceOfType(item))
				remove.Invoke(collection, new[] { item });
		}

		private void Save(BaseEntity entity, HashSet<object> visited)
		{
			if (!visited.Add(entity))
				return;

			var type = entity.GetType();
			var set = Set(type);
			if (!set.Contains(entity))
			{
				if (entity.Id == 0)
				{
					_lastIds.TryGetValue(type, out var last);
					entity.Id = Math.Max(last, set.Count == 0 ? 0 : set.Max(x => x.Id)) + 1;
				}
				_lastIds[type] = Math.Max(_lastIds.TryGetValue(type, out var l) ? l : 0, entity.Id);
				set.Add(entity);
			}

			foreach (var prop in References(type))
			{
				var fk = ForeignKey(type, prop.Name);
				var value = prop.GetValue(entity) as BaseEntity;
				if (value == null && fk != null && fk.GetValue(entity) is int id && id > 0 && prop.CanWrite)
				{
					value = Find(prop.PropertyType, id);
					if (value != null)
						prop.SetValue(entity, value);
				}
				if (value == null)
					continue;
				if (!Contains(value))
					Save(value, visited);
				if (fk != null)
					fk.SetValue(entity, value.Id);
				foreach (var coll in Collections(value.GetType()).Where(c => ElementType(c).IsAssignableFrom(type)))
					AddTo(coll.GetValue(value), entity);
			}

			foreach (var coll in Collections(type))
			{
				if (!(coll.GetValue(entity) is IEnumerable items))
					continue;
				foreach (BaseEntity item in items.Cast<object>().ToList())
				{
					var back = References(item.GetType()).FirstOrDefault(p => p.PropertyType.IsAssignableFrom(type));
					if (back != null && back.CanWrite)
						back.SetValue(item, entity);
					if (!Contains(item))
						Save(item, visited);
					else if (back != null)
						ForeignKey(item.GetType(), back.Name)?.SetValue(item, entity.Id);
				}
			}
		}

		private static void AddTo(object collection, object item)
		{
			if (collection is IEnumerable items && !items.Cast<object>().Contains(item))
				collection.GetType().GetMethod("Add")?.Invoke(collection, new[] { item });
		}

		private static IEnumerable<PropertyInfo> References(Type type)
		{
			return type.GetProperties().Where(p => typeof(BaseEntity).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0);
		}

		private static IEnumerable<PropertyInfo> Collections(Type type)
		{
			return type.GetProperties().Where(p => p.GetIndexParameters().Length == 0 && ElementType(p) != null);
		}

		private static Type ElementType(PropertyInfo p)
		{
			var t = p.PropertyType;
			if (t.IsGenericType && typeof(IEnumerable).IsAssignableFrom(t) && typeof(BaseEntity).IsAssignableFrom(t.GetGenericArguments()[0]))
				return t.GetGenericArguments()[0];
			return null;
		}

		private static PropertyInfo ForeignKey(Type type, string navigation)
		{
			var fk = type.GetProperty(navigation + "Id") ?? type.GetProperty(navigation + "_Id");
			return fk != null && (fk.PropertyType == typeof(int) || fk.PropertyType == typeof(int?)) && fk.CanWrite ? fk : null;
		}
	}

	public partial class EfRepository<T> : IRepository<T> where T : BaseEntity
	{
		private readonly MemoryStore _store;

		public EfRepository(IDbContext context)
		{
			_store = (context as SmartStore.Data.SmartObjectContext)?.Store ?? MemoryStore.Current;
		}

		public IQueryable<T> Table => _store.Query<T>();
		/// <summary>
		/// In the real repository this decides whether each insert, update or delete is committed
		/// at once. Here it has no effect: every call below writes straight to the in-memory store.
		/// </summary>
		public bool AutoCommitEnabled { get; set; } = true;

		public T GetById(object id)
		{
			return (T)_store.Find(typeof(T), Convert.ToInt32(id));
		}

		public void Insert(T entity)
		{
			if (entity == null)
				throw new ArgumentNullException(nameof(entity));
			_store.Save(entity);
		}

		/// <summary>
		/// The batch size is ignored in this stub; entities are saved one at a time, each at once.
		/// </summary>
		public void InsertRange(IEnumerable<T> entities, int batchSize = 100)
		{
			foreach (var entity in entities.ToList())
				Insert(entity);
		}

		public void Update(T entity)
		{
			if (entity == null)
				throw new ArgumentNullException(nameof(entity));
			_store.Save(entity);
		}

		public void UpdateRange(IEnumerable<T> entities)
		{
			foreach (var entity in entities.ToList())
				Update(entity);
		}

		public void Delete(T entity)
		{
			if (entity == null)
				throw new ArgumentNullException(nameof(entity));
			_store.Remove(entity);
		}

		public void DeleteRange(IEnumerable<T> entities)
		{
			foreach (var entity in entities.ToList())
				Delete(entity);
		}
	}
}

namespace SmartStore.Data
{
	using SmartStore.Core;
	using SmartStore.Core.Data;
	using SmartStore.Core.Domain.Configuration;

	/// <summary>A real EF6 context for the plug-in's maps; constructed, never opened here.</summary>
	public abstract class ObjectContextBase : DbContext, IDbContext
	{
		protected ObjectContextBase()
		{
		}

		protected ObjectContextBase(string nameOrConnectionString, string alias = null)
			: base(nameOrConnectionString)
		{
			Alias = alias;
		}

		public string Alias { get; private set; }
	}

	/// <summary>The host's context over the in-memory store, as the install seeder uses it.</summary>
	public class SmartObjectContext : IDbContext
	{
		private readonly List<BaseEntity> _pending = new List<BaseEntity>();

		public SmartObjectContext(MemoryStore store)
		{
			Store = store;
			Configuration = new ContextConfiguration();
		}

		public MemoryStore Store { get; private set; }
		public ContextConfiguration Configuration { get; private set; }
		public bool HooksEnabled { get; set; }

		public MemorySet<T> Set<T>() where T : BaseEntity => new MemorySet<T>(this);

		public EntityEntry Entry(BaseEntity entity) => new EntityEntry(this, entity);

		internal void Track(BaseEntity entity)
		{
			if (!_pending.Contains(entity))
				_pending.Add(entity);
		}

		public int SaveChanges()
		{
			var count = _pending.Count;
			_pending.ForEach(Store.Save);
			_pending.Clear();
			return count;
		}

		public void MigrateSettings(Action<SettingsBuilder> fn)
		{
			var builder = new SettingsBuilder();
			fn(builder);
			foreach (var pair in builder.Settings)
			{
				if (!Store.Query<Setting>().Any(x => x.Name == pair.Key))
					Store.Save(new Setting { Name = pair.Key, Value = Convert.ToString(pair.Value) });
			}
		}

		public class ContextConfiguration
		{
			public bool AutoDetectChangesEnabled { get; set; } = true;
			public bool ValidateOnSaveEnabled { get; set; } = true;
		}

		public class SettingsBuilder
		{
			internal Dictionary<string, object> Settings { get; } = new Dictionary<string, object>();
			public void Add(string key, object value) => Settings[key] = value;
		}

		public class EntityEntry
		{
			private readonly SmartObjectContext _ctx;
			private readonly BaseEntity _entity;

			internal EntityEntry(SmartObjectContext ctx, BaseEntity entity)
			{
				_ctx = ctx;
				_entity = entity;
			}

			/// <summary>
			/// EF reports Added, Modified or Deleted for an entity with pending changes. This
			/// getter only knows Unchanged (the entity is in the store) or Detached (it is not), so
			/// an entity added but not yet saved reads as Detached. Setting Deleted removes it at
			/// once rather than at SaveChanges, and setting Unchanged or Detached does nothing.
			/// </summary>
			public EntityState State
			{
				get { return _ctx.Store.Contains(_entity) ? EntityState.Unchanged : EntityState.Detached; }
				set
				{
					if (value == EntityState.Deleted)
						_ctx.Store.Remove(_entity);
					else if (value == EntityState.Added || value == EntityState.Modified)
						_ctx.Track(_entity);
				}
			}
		}
	}

	public class MemorySet<T> : IQueryable<T> where T : BaseEntity
	{
		private readonly SmartObjectContext _ctx;
		private readonly IQueryable<T> _query;

		internal MemorySet(SmartObjectContext ctx)
		{
			_ctx = ctx;
			_query = ctx.Store.Query<T>();
		}

		public T Add(T entity)
		{
			_ctx.Track(entity);
			return entity;
		}

		public void AddRange(IEnumerable<T> entities)
		{
			foreach (var entity in entities)
				_ctx.Track(entity);
		}

		/// <summary>
		/// EF's DbSet.Attach puts the entity into the context as Unchanged. Here it is returned
		/// untouched and nothing is tracked.
		/// </summary>
		public T Attach(T entity) => entity;
		public T Create() => Activator.CreateInstance<T>();
		/// <summary>
		/// EF's DbSet.Remove only marks the entity Deleted until SaveChanges. Here it leaves the
		/// store, and every collection holding it, immediately.
		/// </summary>
		public void Remove(T entity) => _ctx.Store.Remove(entity);

		public Type ElementType => _query.ElementType;
		public Expression Expression => _query.Expression;
		public IQueryProvider Provider => _query.Provider;
		public IEnumerator<T> GetEnumerator() => _query.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}

namespace SmartStore.Data.Setup
{
	using System.Data.Entity.Migrations;

	/// <summary>Sets the context's database up through migrations; never run here (no database).</summary>
	public class MigrateDatabaseInitializer<TContext, TConfig> : IDatabaseInitializer<TContext>
		where TContext : DbContext
		where TConfig : DbMigrationsConfiguration<TContext>, new()
	{
		public string[] TablesToCheck { get; set; }

		public void InitializeDatabase(TContext context)
		{
			throw new NotSupportedException("There is no database here: the stand-in keeps entities in memory.");
		}
	}

	public class SeedDataException : Exception
	{
		public SeedDataException(string stage, Exception inner)
			: base("Seed error in stage '{0}': {1}".FormatWith(stage, inner.Message), inner)
		{
			Stage = stage;
		}

		public string Stage { get; private set; }
	}
}
