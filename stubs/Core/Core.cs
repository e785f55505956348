// Stand-in for SmartStore.NET (host types; not the real product): core basics, written from the plug-in's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using SmartStore.Core.Domain.Customers;
using SmartStore.Core.Domain.Stores;

namespace SmartStore.Core
{
	public abstract class BaseEntity
	{
		[Newtonsoft.Json.JsonProperty] // Web API answers carry it for the [DataContract] entities of the plug-in too
		public int Id { get; set; }
	}

	public interface IPagedList<T> : IList<T>
	{
		int PageIndex { get; }
		int PageSize { get; }
		int TotalCount { get; }
	}

	public class PagedList<T> : List<T>, IPagedList<T>
	{
		/// <summary>
		/// This stub copies the whole source into a list before taking the page; SmartStore's
		/// PagedList pages an IQueryable source inside the query instead.
		/// </summary>
		public PagedList(IEnumerable<T> source, int pageIndex, int pageSize)
		{
			var all = source.ToList();
			TotalCount = all.Count;
			PageIndex = pageIndex;
			PageSize = pageSize;
			AddRange(all.Skip(pageIndex * pageSize).Take(pageSize));
		}

		public int PageIndex { get; private set; }
		public int PageSize { get; private set; }
		public int TotalCount { get; private set; }
	}

	public interface IWorkContext
	{
		Customer CurrentCustomer { get; set; }
	}

	public interface IStoreContext
	{
		Store CurrentStore { get; }
	}

	/// <summary>
	/// Empty in this stub; SmartStore's IWebHelper declares members about the current request, such
	/// as its URL and the client's IP address.
	/// </summary>
	public interface IWebHelper
	{
	}
}

namespace SmartStore
{
	public static class Guard
	{
		public static void ArgumentNotNull(Func<object> arg)
		{
			if (arg() == null)
				throw new ArgumentNullException();
		}

		public static void ArgumentNotNull(object arg, string name)
		{
			if (arg == null)
				throw new ArgumentNullException(name);
		}
	}

	public static class StringExtensions
	{
		public static bool HasValue(this string value) => !string.IsNullOrWhiteSpace(value);
		public static string EmptyNull(this string value) => value ?? string.Empty;
		public static string NullEmpty(this string value) => string.IsNullOrEmpty(value) ? null : value;
		public static string FormatWith(this string format, params object[] args) => string.Format(CultureInfo.CurrentCulture, format, args);

		public static string Truncate(this string value, int maxLength)
		{
			return value == null || value.Length <= maxLength ? value : value.Substring(0, maxLength);
		}
	}

	public static class ConversionExtensions
	{
		public static T Convert<T>(this object value)
		{
			return (T)Convert(value, typeof(T));
		}

		public static object Convert(object value, Type to)
		{
			var type = Nullable.GetUnderlyingType(to) ?? to;
			if (value == null || (value is string s && s.Length == 0 && type != typeof(string)))
				return to.IsValueType && Nullable.GetUnderlyingType(to) == null ? Activator.CreateInstance(to) : null;
			if (type.IsInstanceOfType(value))
				return value;
			if (type.IsEnum)
				return value is string name ? Enum.Parse(type, name, true) : Enum.ToObject(type, value);
			if (value is string str)
			{
				if (type == typeof(bool) && str.Contains(","))
					str = str.Split(',')[0]; // a checkbox posts "true,false"
				return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(str);
			}
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}

	public static class EnumerableExtensions
	{
		public static void Each<T>(this IEnumerable<T> source, Action<T> action)
		{
			foreach (var item in source.ToList())
				action(item);
		}

		public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
		{
			foreach (var item in items)
				collection.Add(item);
		}
	}

	public static class MiscExtensions
	{
		public static string GetFriendlyName(this Enum value)
		{
			var member = value.GetType().GetField(value.ToString());
			var display = member?.GetCustomAttribute<DisplayAttribute>();
			return display?.Name ?? value.ToString();
		}

		public static bool IsNullable(this Type type) => !type.IsValueType || Nullable.GetUnderlyingType(type) != null;

		public static FastProperty GetFieldOrProperty(this Type type, string name, bool includeNonPublic)
		{
			var flags = BindingFlags.Instance | BindingFlags.Public | (includeNonPublic ? BindingFlags.NonPublic : 0);
			var prop = type.GetProperty(name, flags);
			return prop == null ? null : new FastProperty(prop);
		}
	}

	public class FastProperty
	{
		private readonly PropertyInfo _property;

		public FastProperty(PropertyInfo property)
		{
			_property = property;
		}

		public object GetValue(object instance) => _property.GetValue(instance);
		public void SetValue(object instance, object value) => _property.SetValue(instance, value);
	}
}
