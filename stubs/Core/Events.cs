// Stand-in for SmartStore.NET (events; not the real product): the publisher calls every IConsumer<T>
// registered for the event, from the current request scope.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autofac;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Orders;
using SmartStore.Core.Domain.Customers;
using SmartStore.Core.Infrastructure;

namespace SmartStore.Core.Events
{
	public interface IConsumer<T>
	{
		void HandleEvent(T eventMessage);
	}

	public interface IEventPublisher
	{
		void Publish<T>(T eventMessage);
	}

	public class EventPublisher : IEventPublisher
	{
		public void Publish<T>(T eventMessage)
		{
			foreach (var consumer in EngineContext.Current.Scope.Resolve<IEnumerable<IConsumer<T>>>().ToList())
				consumer.HandleEvent(eventMessage);
		}
	}

	public class EntityInserted<T> where T : BaseEntity
	{
		public EntityInserted(T entity) { Entity = entity; }
		public T Entity { get; private set; }
	}

	public class EntityUpdated<T> where T : BaseEntity
	{
		public EntityUpdated(T entity) { Entity = entity; }
		public T Entity { get; private set; }
	}

	public class EntityDeleted<T> where T : BaseEntity
	{
		public EntityDeleted(T entity) { Entity = entity; }
		public T Entity { get; private set; }
	}

	public static class EventPublisherExtensions
	{
		public static void EntityInserted<T>(this IEventPublisher publisher, T entity) where T : BaseEntity
			=> publisher.Publish(new EntityInserted<T>(entity));

		public static void EntityUpdated<T>(this IEventPublisher publisher, T entity) where T : BaseEntity
			=> publisher.Publish(new EntityUpdated<T>(entity));

		public static void EntityDeleted<T>(this IEventPublisher publisher, T entity) where T : BaseEntity
			=> publisher.Publish(new EntityDeleted<T>(entity));
	}
}

namespace SmartStore.Core.Domain.Orders
{
	public class OrderPaidEvent
	{
		public OrderPaidEvent(Order order) { Order = order; }
		public Order Order { get; private set; }
	}

	public class OrderPlacedEvent
	{
		public OrderPlacedEvent(Order order) { Order = order; }
		public Order Order { get; private set; }
	}

	public class OrderUpdatedEvent
	{
		public OrderUpdatedEvent(Order order) { Order = order; }
		public Order Order { get; private set; }
	}

	/// <summary>Published before an item goes into the cart; a warning stops the add (customised edition of the host).</summary>
	public class AddingShoppingCartEvent
	{
		public Customer Customer { get; set; }
		public Product Product { get; set; }
		public ShoppingCartType CartType { get; set; }
		public string AttributesXml { get; set; }
		public int Quantity { get; set; }
		public List<string> Warnings { get; set; } = new List<string>();
	}
}

namespace SmartStore.Core.Domain.Customers
{
	public class CustomerRegisteredEvent
	{
		public Customer Customer { get; set; }
	}
}

namespace SmartStore.Services.Catalog
{
	/// <summary>Published when a product's price is computed (customised edition of the host).</summary>
	public class ModifyPriceEvent
	{
		public Product Product { get; set; }
		public decimal Price { get; set; }
	}

	/// <summary>Published for each attribute line shown for a cart item (customised edition of the host).</summary>
	public class ModifyAttributeInfoEvent
	{
		public ProductVariantAttribute Pva { get; set; }
		public string PvaValue { get; set; }
		public StringBuilder AllProductAttributeInfos { get; set; } = new StringBuilder();
	}
}
