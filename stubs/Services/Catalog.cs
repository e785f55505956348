// Stand-in for SmartStore.NET (catalog services; not the real product): product search, attributes,
// combinations and the attributes XML, over the in-memory store.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using SmartStore.Collections;
using SmartStore.Core;
using SmartStore.Core.Data;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Events;
using SmartStore.Services.Localization;
using SmartStore.Services.Media;

namespace SmartStore.Services.Catalog
{
	public class ProductSearchContext
	{
		public IList<int> ProductIds { get; set; } = new List<int>();
		public int ParentGroupedProductId { get; set; }
		public ProductType? ProductType { get; set; }
		public bool? IsPublished { get; set; }
		public bool ShowHidden { get; set; }
		public int PageIndex { get; set; }
		public int PageSize { get; set; } = int.MaxValue;
	}

	public interface IProductService
	{
		Product GetProductById(int productId);
		IPagedList<Product> SearchProducts(ProductSearchContext ctx);
		void InsertProduct(Product product);
		void UpdateLowestAttributeCombinationPriceProperty(Product product);
	}

	public class ProductService : IProductService
	{
		private readonly IRepository<Product> _productRepository;
		private readonly IRepository<ProductVariantAttributeCombination> _combinationRepository;
		private readonly IEventPublisher _eventPublisher;

		public ProductService(IRepository<Product> productRepository, IRepository<ProductVariantAttributeCombination> combinationRepository, IEventPublisher eventPublisher)
		{
			_productRepository = productRepository;
			_combinationRepository = combinationRepository;
			_eventPublisher = eventPublisher;
		}

		public Product GetProductById(int productId)
		{
			return productId == 0 ? null : _productRepository.GetById(productId);
		}

		public IPagedList<Product> SearchProducts(ProductSearchContext ctx)
		{
			var query = _productRepository.Table.Where(p => !p.Deleted);
			if (ctx.ProductIds != null && ctx.ProductIds.Any())
				query = query.Where(p => ctx.ProductIds.Contains(p.Id));
			if (ctx.ParentGroupedProductId > 0)
				query = query.Where(p => p.ParentGroupedProductId == ctx.ParentGroupedProductId);
			if (ctx.ProductType.HasValue)
				query = query.Where(p => p.ProductType == ctx.ProductType.Value);
			if (ctx.IsPublished.HasValue)
				query = query.Where(p => p.Published == ctx.IsPublished.Value);
			else if (!ctx.ShowHidden)
				query = query.Where(p => p.Published);
			return new PagedList<Product>(query.OrderBy(p => p.Id), ctx.PageIndex, ctx.PageSize);
		}

		public void InsertProduct(Product product)
		{
			_productRepository.Insert(product);
			_eventPublisher.EntityInserted(product);
		}

		public void UpdateLowestAttributeCombinationPriceProperty(Product product)
		{
			product.LowestAttributeCombinationPrice = _combinationRepository.Table
				.Where(c => c.ProductId == product.Id && c.IsActive && c.Price.HasValue)
				.Select(c => c.Price).DefaultIfEmpty(null).Min();
			_productRepository.Update(product);
		}
	}

	/// <summary>
	/// This stub's interface declares no members, unlike the ICategoryService of SmartStore.NET,
	/// which declares the methods for looking up and storing categories.
	/// </summary>
	public interface ICategoryService
	{
	}

	public class CategoryService : ICategoryService
	{
	}

	public interface ISpecificationAttributeService
	{
		IQueryable<SpecificationAttribute> GetSpecificationAttributes();
		SpecificationAttribute GetSpecificationAttributeById(int specificationAttributeId);
	}

	public class SpecificationAttributeService : ISpecificationAttributeService
	{
		private readonly IRepository<SpecificationAttribute> _repository;

		public SpecificationAttributeService(IRepository<SpecificationAttribute> repository)
		{
			_repository = repository;
		}

		public IQueryable<SpecificationAttribute> GetSpecificationAttributes() => _repository.Table.OrderBy(x => x.DisplayOrder);
		public SpecificationAttribute GetSpecificationAttributeById(int specificationAttributeId) => _repository.GetById(specificationAttributeId);
	}

	public interface IProductAttributeService
	{
		IList<ProductAttribute> GetAllProductAttributes();
		IList<ProductVariantAttribute> GetProductVariantAttributesByProductId(int productId);
		void InsertProductVariantAttribute(ProductVariantAttribute productVariantAttribute);
		ProductVariantAttributeCombination GetProductVariantAttributeCombinationById(int combinationId);
		void InsertProductVariantAttributeCombination(ProductVariantAttributeCombination combination);
		void UpdateProductVariantAttributeCombination(ProductVariantAttributeCombination combination);
	}

	public class ProductAttributeService : IProductAttributeService
	{
		private readonly IRepository<ProductAttribute> _attributeRepository;
		private readonly IRepository<ProductVariantAttribute> _variantAttributeRepository;
		private readonly IRepository<ProductVariantAttributeCombination> _combinationRepository;

		public ProductAttributeService(
			IRepository<ProductAttribute> attributeRepository,
			IRepository<ProductVariantAttribute> variantAttributeRepository,
			IRepository<ProductVariantAttributeCombination> combinationRepository)
		{
			_attributeRepository = attributeRepository;
			_variantAttributeRepository = variantAttributeRepository;
			_combinationRepository = combinationRepository;
		}

		public IList<ProductAttribute> GetAllProductAttributes() => _attributeRepository.Table.OrderBy(x => x.Name).ToList();

		public IList<ProductVariantAttribute> GetProductVariantAttributesByProductId(int productId)
			=> _variantAttributeRepository.Table.Where(x => x.ProductId == productId).OrderBy(x => x.DisplayOrder).ToList();

		public void InsertProductVariantAttribute(ProductVariantAttribute productVariantAttribute) => _variantAttributeRepository.Insert(productVariantAttribute);
		public ProductVariantAttributeCombination GetProductVariantAttributeCombinationById(int combinationId) => _combinationRepository.GetById(combinationId);
		public void InsertProductVariantAttributeCombination(ProductVariantAttributeCombination combination) => _combinationRepository.Insert(combination);
		public void UpdateProductVariantAttributeCombination(ProductVariantAttributeCombination combination) => _combinationRepository.Update(combination);
	}

	/// <summary>
	/// This stub's interface declares no members, unlike the IProductAttributeFormatter of
	/// SmartStore.NET, which declares FormatAttributes for turning an attributes XML into display
	/// text.
	/// </summary>
	public interface IProductAttributeFormatter
	{
	}

	public class ProductAttributeFormatter : IProductAttributeFormatter
	{
	}

	/// <summary>Reads and writes the selected attributes of a cart item or combination as XML.</summary>
	public interface IProductAttributeParser
	{
		IList<ProductVariantAttribute> ParseProductVariantAttributes(string attributesXml);
		IList<string> ParseValues(string attributesXml, int productVariantAttributeId);
		Multimap<int, string> DeserializeProductVariantAttributes(string attributesXml);
		string AddProductAttribute(string attributesXml, ProductVariantAttribute pva, string value);
	}

	public class ProductAttributeParser : IProductAttributeParser
	{
		private readonly IRepository<ProductVariantAttribute> _variantAttributeRepository;

		public ProductAttributeParser(IRepository<ProductVariantAttribute> variantAttributeRepository)
		{
			_variantAttributeRepository = variantAttributeRepository;
		}

		public Multimap<int, string> DeserializeProductVariantAttributes(string attributesXml)
		{
			var map = new Multimap<int, string>();
			if (!attributesXml.HasValue())
				return map;
			foreach (var attribute in Ordered(XElement.Parse(attributesXml).Elements("ProductVariantAttribute")))
				foreach (var value in attribute.Elements("Value"))
					map.Add((int)attribute.Attribute("ID"), value.Value);
			return map;
		}

		public IList<ProductVariantAttribute> ParseProductVariantAttributes(string attributesXml)
		{
			var ids = DeserializeProductVariantAttributes(attributesXml).Keys.ToList();
			return ids.Select(id => _variantAttributeRepository.GetById(id)).Where(x => x != null).ToList();
		}

		public IList<string> ParseValues(string attributesXml, int productVariantAttributeId)
		{
			var map = DeserializeProductVariantAttributes(attributesXml);
			return map.ContainsKey(productVariantAttributeId) ? map[productVariantAttributeId].ToList() : new List<string>();
		}

		public string AddProductAttribute(string attributesXml, ProductVariantAttribute pva, string value)
		{
			var root = attributesXml.HasValue() ? XElement.Parse(attributesXml) : new XElement("Attributes");
			var element = root.Elements("ProductVariantAttribute").FirstOrDefault(x => (int)x.Attribute("ID") == pva.Id);
			if (element == null)
				root.Add(element = new XElement("ProductVariantAttribute", new XAttribute("ID", pva.Id)));
			element.Add(new XElement("Value", value));
			return root.ToString(SaveOptions.DisableFormatting);
		}

		// keeps the variant attributes' display order
		private IEnumerable<XElement> Ordered(IEnumerable<XElement> attributes)
		{
			return attributes.OrderBy(x =>
			{
				var pva = _variantAttributeRepository.GetById((int)x.Attribute("ID"));
				return pva == null ? int.MaxValue : pva.DisplayOrder;
			});
		}
	}

	public static class AttributeFormExtensions
	{
		/// <summary>
		/// Builds the attributes XML from posted form values keyed
		/// product_attribute_{productId}_{bundleItemId}_{attributeId}_{variantAttributeId} (a date picker adds _day, _month, _year).
		/// </summary>
		public static string CreateSelectedAttributesXml(this NameValueCollection form, int productId, IEnumerable<ProductVariantAttribute> variantAttributes,
			IProductAttributeParser productAttributeParser, ILocalizationService localizationService, IDownloadService downloadService,
			CatalogSettings catalogSettings, HttpRequestBase request, List<string> warnings, int bundleItemId = 0)
		{
			// In this stub the localization, download, settings, request and warnings arguments go
			// unused. Every control type except the date picker takes the raw form value as one
			// attribute value, so a file upload adds nothing and a comma-separated checkbox
			// selection such as "3,5" stays the single value "3,5". SmartStore.NET instead reads
			// uploaded files from the request and splits a checkbox selection into one value per
			// item.
			var xml = "";
			foreach (var pva in variantAttributes.OrderBy(x => x.DisplayOrder))
			{
				var key = "product_attribute_{0}_{1}_{2}_{3}".FormatWith(productId, bundleItemId, pva.ProductAttributeId, pva.Id);
				string value;
				if (pva.AttributeControlType == AttributeControlType.Datepicker)
				{
					int day = form[key + "_day"].Convert<int>(), month = form[key + "_month"].Convert<int>(), year = form[key + "_year"].Convert<int>();
					value = day > 0 && month > 0 && year > 0 ? new DateTime(year, month, day).ToString("yyyy-MM-dd") : null;
				}
				else
				{
					value = form[key];
				}

				if (value.HasValue())
					xml = productAttributeParser.AddProductAttribute(xml, pva, value.Trim());
			}
			return xml;
		}
	}
}

namespace SmartStore.Collections
{
	public class Multimap<TKey, TValue>
	{
		private readonly List<KeyValuePair<TKey, List<TValue>>> _items = new List<KeyValuePair<TKey, List<TValue>>>();

		public ICollection<TKey> Keys => _items.Select(x => x.Key).ToList();
		public ICollection<ICollection<TValue>> Values => _items.Select(x => (ICollection<TValue>)x.Value).ToList();
		public ICollection<TValue> this[TKey key] => _items.First(x => Equals(x.Key, key)).Value;
		public bool ContainsKey(TKey key) => _items.Any(x => Equals(x.Key, key));

		public void Add(TKey key, TValue value)
		{
			if (!ContainsKey(key))
				_items.Add(new KeyValuePair<TKey, List<TValue>>(key, new List<TValue>()));
			_items.First(x => Equals(x.Key, key)).Value.Add(value);
		}
	}
}
