// Stand-in for SmartStore.NET (host entities; not the real product): catalog and orders, only what the plug-in uses.
using System;
using System.Collections.Generic;
using SmartStore.Core.Configuration;
using SmartStore.Core.Domain.Customers;
using SmartStore.Core.Domain.Directory;
using SmartStore.Core.Domain.Seo;

namespace SmartStore.Core.Domain.Catalog
{
	public enum ProductType
	{
		SimpleProduct = 5,
		GroupedProduct = 10,
		BundledProduct = 15
	}

	public enum ManageInventoryMethod
	{
		DontManageStock = 0,
		ManageStock = 1,
		ManageStockByAttributes = 2
	}

	public enum AttributeControlType
	{
		DropdownList = 1,
		RadioList = 2,
		Checkboxes = 3,
		TextBox = 4,
		MultilineTextbox = 10,
		Datepicker = 20,
		FileUpload = 30
	}

	public enum ProductVariantAttributeValueType
	{
		Simple = 0,
		ProductLinkage = 10
	}

	public class CatalogSettings : ISettings
	{
		public bool ShowProductSku { get; set; }
	}

	public class ProductTemplate : BaseEntity
	{
		public string Name { get; set; }
		public string ViewPath { get; set; }
	}

	public class CategoryTemplate : BaseEntity
	{
		public string Name { get; set; }
		public string ViewPath { get; set; }
	}

	public class ManufacturerTemplate : BaseEntity
	{
		public string Name { get; set; }
		public string ViewPath { get; set; }
	}

	public class Category : BaseEntity, ISlugSupported
	{
		public string Name { get; set; }
		public string Alias { get; set; }
		public int CategoryTemplateId { get; set; }
		public int PageSize { get; set; }
		public bool AllowCustomersToSelectPageSize { get; set; }
		public string PageSizeOptions { get; set; }
		public bool Published { get; set; }
		public int DisplayOrder { get; set; }
		public string DefaultViewMode { get; set; }
		public string MetaTitle { get; set; }
		public DateTime CreatedOnUtc { get; set; }
		public DateTime UpdatedOnUtc { get; set; }
	}

	public class Manufacturer : BaseEntity, ISlugSupported
	{
		public string Name { get; set; }
		public int ManufacturerTemplateId { get; set; }
		public int PageSize { get; set; }
		public bool AllowCustomersToSelectPageSize { get; set; }
		public string PageSizeOptions { get; set; }
		public bool Published { get; set; }
		public int DisplayOrder { get; set; }
		public DateTime CreatedOnUtc { get; set; }
		public DateTime UpdatedOnUtc { get; set; }
	}

	public class ProductCategory : BaseEntity
	{
		public int ProductId { get; set; }
		public virtual Product Product { get; set; }
		public int CategoryId { get; set; }
		public virtual Category Category { get; set; }
		public int DisplayOrder { get; set; }
	}

	public class ProductManufacturer : BaseEntity
	{
		public int ProductId { get; set; }
		public virtual Product Product { get; set; }
		public int ManufacturerId { get; set; }
		public virtual Manufacturer Manufacturer { get; set; }
		public int DisplayOrder { get; set; }
	}

	public class SpecificationAttribute : BaseEntity
	{
		public string Name { get; set; }
		public int DisplayOrder { get; set; }

		private ICollection<SpecificationAttributeOption> _options;
		public virtual ICollection<SpecificationAttributeOption> SpecificationAttributeOptions
		{
			get { return _options ?? (_options = new List<SpecificationAttributeOption>()); }
			protected set { _options = value; }
		}
	}

	public class SpecificationAttributeOption : BaseEntity
	{
		public int SpecificationAttributeId { get; set; }
		public virtual SpecificationAttribute SpecificationAttribute { get; set; }
		public string Name { get; set; }
		public int DisplayOrder { get; set; }
	}

	public class ProductSpecificationAttribute : BaseEntity
	{
		public int ProductId { get; set; }
		public virtual Product Product { get; set; }
		public int SpecificationAttributeOptionId { get; set; }
		public virtual SpecificationAttributeOption SpecificationAttributeOption { get; set; }
		public bool AllowFiltering { get; set; }
		public bool ShowOnProductPage { get; set; }
		public int DisplayOrder { get; set; }
	}

	public class ProductAttribute : BaseEntity
	{
		public string Name { get; set; }
		public string Alias { get; set; }
	}

	public class ProductVariantAttribute : BaseEntity
	{
		public int ProductId { get; set; }
		public virtual Product Product { get; set; }
		public int ProductAttributeId { get; set; }
		public virtual ProductAttribute ProductAttribute { get; set; }
		public bool IsRequired { get; set; }
		public int DisplayOrder { get; set; }
		public AttributeControlType AttributeControlType { get; set; }

		private ICollection<ProductVariantAttributeValue> _values;
		public virtual ICollection<ProductVariantAttributeValue> ProductVariantAttributeValues
		{
			get { return _values ?? (_values = new List<ProductVariantAttributeValue>()); }
			protected set { _values = value; }
		}
	}

	public class ProductVariantAttributeValue : BaseEntity
	{
		public int ProductVariantAttributeId { get; set; }
		public virtual ProductVariantAttribute ProductVariantAttribute { get; set; }
		public string Name { get; set; }
		public string Alias { get; set; }
		public int DisplayOrder { get; set; }
		public int Quantity { get; set; }
		public ProductVariantAttributeValueType ValueType { get; set; }
	}

	public class ProductVariantAttributeCombination : BaseEntity
	{
		public int ProductId { get; set; }
		public virtual Product Product { get; set; }
		public string AttributesXml { get; set; }
		public decimal? Price { get; set; }
		public bool IsActive { get; set; }
		public int StockQuantity { get; set; }
		public bool AllowOutOfStockOrders { get; set; }
	}

	public class Product : BaseEntity, ISlugSupported
	{
		public ProductType ProductType { get; set; } = ProductType.SimpleProduct;
		public int ParentGroupedProductId { get; set; }
		public bool VisibleIndividually { get; set; }
		public string Name { get; set; }
		public string Sku { get; set; }
		public string ShortDescription { get; set; }
		public string FullDescription { get; set; }
		public int ProductTemplateId { get; set; }
		public bool AllowCustomerReviews { get; set; }
		public bool Published { get; set; }
		public bool Deleted { get; set; }
		public DateTime CreatedOnUtc { get; set; }
		public DateTime UpdatedOnUtc { get; set; }
		public string MetaTitle { get; set; }
		public bool ShowOnHomePage { get; set; }
		public decimal Price { get; set; }
		public decimal? LowestAttributeCombinationPrice { get; set; }
		public ManageInventoryMethod ManageInventoryMethod { get; set; }
		public bool IsRentStock { get; set; }
		public int OrderMinimumQuantity { get; set; }
		public int OrderMaximumQuantity { get; set; }
		public int StockQuantity { get; set; }
		public int NotifyAdminForQuantityBelow { get; set; }
		public bool AllowBackInStockSubscriptions { get; set; }
		public bool IsShipEnabled { get; set; }
		public int? DeliveryTimeId { get; set; }
		public virtual DeliveryTime DeliveryTime { get; set; }
		/// <summary>Owner company (customised edition of the host).</summary>
		public int? Company_Id { get; set; }
		public virtual Company Company { get; set; }

		private ICollection<ProductCategory> _productCategories;
		public virtual ICollection<ProductCategory> ProductCategories
		{
			get { return _productCategories ?? (_productCategories = new List<ProductCategory>()); }
			protected set { _productCategories = value; }
		}

		private ICollection<ProductManufacturer> _productManufacturers;
		public virtual ICollection<ProductManufacturer> ProductManufacturers
		{
			get { return _productManufacturers ?? (_productManufacturers = new List<ProductManufacturer>()); }
			protected set { _productManufacturers = value; }
		}

		private ICollection<ProductSpecificationAttribute> _productSpecificationAttributes;
		public virtual ICollection<ProductSpecificationAttribute> ProductSpecificationAttributes
		{
			get { return _productSpecificationAttributes ?? (_productSpecificationAttributes = new List<ProductSpecificationAttribute>()); }
			protected set { _productSpecificationAttributes = value; }
		}

		private ICollection<ProductVariantAttribute> _productVariantAttributes;
		public virtual ICollection<ProductVariantAttribute> ProductVariantAttributes
		{
			get { return _productVariantAttributes ?? (_productVariantAttributes = new List<ProductVariantAttribute>()); }
			protected set { _productVariantAttributes = value; }
		}

		private ICollection<ProductVariantAttributeCombination> _combinations;
		public virtual ICollection<ProductVariantAttributeCombination> ProductVariantAttributeCombinations
		{
			get { return _combinations ?? (_combinations = new List<ProductVariantAttributeCombination>()); }
			protected set { _combinations = value; }
		}
	}
}

namespace SmartStore.Core.Domain.Orders
{
	using SmartStore.Core.Domain.Catalog;
	using SmartStore.Core.Domain.Payments;

	public enum ShoppingCartType
	{
		ShoppingCart = 1,
		Wishlist = 2
	}

	public enum OrderStatus
	{
		Pending = 10,
		Processing = 20,
		Complete = 30,
		Cancelled = 40
	}

	public class ShoppingCartItem : BaseEntity
	{
		public int StoreId { get; set; }
		public ShoppingCartType ShoppingCartType { get; set; }
		public int CustomerId { get; set; }
		public virtual Customer Customer { get; set; }
		public int ProductId { get; set; }
		public virtual Product Product { get; set; }
		public string AttributesXml { get; set; }
		public int Quantity { get; set; }
		public decimal CustomerEnteredPrice { get; set; }
		public DateTime CreatedOnUtc { get; set; }
		/// <summary>When an unpaid item expires (customised edition of the host).</summary>
		public DateTime? AutoCancelPendingExpired { get; set; }
	}

	/// <summary>
	/// In this stub it only wraps the item; SmartStore's class also carries the child items of a
	/// bundle.
	/// </summary>
	public class OrganizedShoppingCartItem
	{
		public OrganizedShoppingCartItem(ShoppingCartItem item)
		{
			Item = item;
		}

		public ShoppingCartItem Item { get; private set; }
	}

	public class Order : BaseEntity
	{
		public string OrderNumber { get; set; }
		public int StoreId { get; set; }
		public int CustomerId { get; set; }
		public virtual Customer Customer { get; set; }
		public OrderStatus OrderStatus { get; set; } = OrderStatus.Pending;
		public PaymentStatus PaymentStatus { get; set; } = PaymentStatus.Pending;
		public decimal OrderTotal { get; set; }
		public DateTime CreatedOnUtc { get; set; }

		private ICollection<OrderItem> _orderItems;
		public virtual ICollection<OrderItem> OrderItems
		{
			get { return _orderItems ?? (_orderItems = new List<OrderItem>()); }
			protected set { _orderItems = value; }
		}
	}

	public class OrderItem : BaseEntity
	{
		public int OrderId { get; set; }
		public virtual Order Order { get; set; }
		public int ProductId { get; set; }
		public virtual Product Product { get; set; }
		public string AttributesXml { get; set; }
		public int Quantity { get; set; }
		public decimal PriceInclTax { get; set; }
	}
}

namespace SmartStore.Core.Domain.Payments
{
	public enum PaymentStatus
	{
		Pending = 10,
		Authorized = 20,
		Paid = 30,
		PartiallyRefunded = 35,
		Refunded = 40,
		Voided = 50
	}
}
