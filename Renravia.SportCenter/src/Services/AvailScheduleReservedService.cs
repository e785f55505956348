/*
 * Stores and finds court slot reservations through the AvailScheduleReserved repository. The
 * overloads that take a product, a facility and attribute XML read the chosen schedule value and
 * day from the XML. They then filter the table by product, both attribute ids, the value id and
 * the date, and return one match, all matches, or an unsaved new record when asked. Those lookups
 * save nothing; a caller persists a new record with InsertScheduleReserved and saves changes with
 * UpdateScheduleReserved.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SmartStore.Core;
using SmartStore.Core.Data;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Logging;
using SmartStore.Services.Catalog;
using SmartStore.Services.Localization;
using SmartStore.Services.Messages;
using SmartStore.Core.Domain.Orders;
using SmartStore.Services.Orders;
using Renravia.SportCenter.Domain;


namespace Renravia.SportCenter.Services
{
    public class AvailScheduleReservedService : IAvailScheduleReservedService
    {
		#region Constructors

		/// <summary>
		/// SportCenterSetting supplies the ProdAttrId_Day and ProdAttrId_CourtSchedule ids that the
		/// slot lookups search for in the attribute XML.
		/// </summary>
		public AvailScheduleReservedService(
            SportCenterSetting sportCenterSetting, IRepository<AvailScheduleReserved> scheduleReservedRepository,
            IProductService productService, IProductAttributeParser productAttributeParser,
            IProductAttributeService productAttributeService, IRepository<OrderItem> orderItemRepository,
            IOrderService orderService, IOrderProcessingService orderProcessingService, 
			ILocalizationService localizeService)
        {
            this._sportCenterSetting = sportCenterSetting;
            this._scheduleReservedRepository = scheduleReservedRepository;
            this._productService  = productService;
            this._productAttributeService  = productAttributeService;
            this._localizeService = localizeService;
            this._productAttributeParser = productAttributeParser;
            this._orderService = orderService;
            this._orderItemRepository = orderItemRepository;
            this._orderProcessingService = orderProcessingService;
        }

        #endregion

        #region Fields

        private readonly IRepository<AvailScheduleReserved> _scheduleReservedRepository;
        private readonly IProductService _productService;
        private readonly IProductAttributeService _productAttributeService;
        private readonly ILocalizationService _localizeService;
        private readonly SportCenterSetting _sportCenterSetting;
        private readonly IProductAttributeParser _productAttributeParser;
        private readonly IOrderService _orderService;
        private readonly IRepository<OrderItem> _orderItemRepository;
        private readonly IOrderProcessingService _orderProcessingService;
        #endregion

        #region Facility methods

        /// <summary>
        /// Returns the unfiltered table as IQueryable, so that callers and the slot lookups below
        /// can add filters that run in the database query rather than in memory.
        /// </summary>
        public IQueryable<AvailScheduleReserved> GetAllAvailScheduleReserved()
        {
            return from record in _scheduleReservedRepository.Table 
                                            select record;
        }
        public IPagedList<AvailScheduleReserved> GetAllAvailScheduleReserved(int pageIndex, int pageSize)
        {         
            // Sorted by ProductId so the paged query has an order, which Entity Framework requires
            // before it can skip rows; rows for the same product have no fixed order.
            return new PagedList<AvailScheduleReserved>(
                _scheduleReservedRepository.Table.OrderBy(x => x.ProductId), 
                pageIndex, 
                pageSize);
        }

        public AvailScheduleReserved GetAvailScheduleReservedById(int inventoryId)
        {
            if (inventoryId == 0)
                return null;

            return _scheduleReservedRepository.GetById(inventoryId);
        }

        public AvailScheduleReserved GetAvailScheduleReserved(int productId, SportFacility facility, string attributeXml, bool createObjectWhenNull = false)
        {
            // Preconditions: the facility must be a Court and belong to the same product, or an
            // ArgumentException is thrown; both checks run before any parsing.
            if (facility.FacilityType != FacilityType.Court)
                throw new ArgumentException("facility type should a Court");
            if (facility.ProductId != productId)
                throw new ArgumentException("product isn't a sport facility");

            // The XML holds the chosen attribute values. The schedule and day attributes are
            // picked by the product attribute ids in the settings, and First throws
            // InvalidOperationException if either one is absent.
            IList<ProductVariantAttribute> pvaCollection = _productAttributeParser.ParseProductVariantAttributes(attributeXml);

            ProductVariantAttribute scheduleAttribute = pvaCollection.First(o => o.ProductAttributeId == _sportCenterSetting.ProdAttrId_CourtSchedule);
            // The schedule choice is stored as a value id, so its text is parsed with int.Parse
            // and then looked up; a non-numeric value throws FormatException.
            ProductVariantAttributeValue scheduleValue = _productAttributeService.GetProductVariantAttributeValueById(int.Parse(_productAttributeParser.ParseValues(attributeXml, scheduleAttribute.Id).First()));
            ProductVariantAttribute dayAttribute = pvaCollection.First(o => o.ProductAttributeId == _sportCenterSetting.ProdAttrId_Day);
            // The day choice is text parsed by DateTime.Parse under the current culture, so a
            // string that culture cannot read throws FormatException.
            DateTime dayValue = DateTime.Parse(_productAttributeParser.ParseValues(attributeXml, dayAttribute.Id).First());

            // A row must match all five keys. For example, schedule attribute 12 with value 40 on
            // a given date matches only rows that hold 12, 40 and that same date; if several rows
            // match, any one of them may be returned.
            var query = GetAllAvailScheduleReserved().FirstOrDefault(o => 
                            o.ProductId == productId &&
                            o.ScheduleProductVariantId == scheduleAttribute.Id &&
                            o.DayProductVariantId == dayAttribute.Id &&
                            o.ScheduleProductVariantValueId == scheduleValue.Id &&
                            o.DayProductVariantValue == dayValue);
            
            // The new record is not inserted here, and its cart-item and order-item ids stay null;
            // the caller fills them in and calls InsertScheduleReserved.
            if (createObjectWhenNull && query == null)
            {
                query = new AvailScheduleReserved
                {
                    ProductId = facility.ProductId,
                    CompanyId = facility.CompanyId,
                    ScheduleProductVariantId = scheduleAttribute.Id,
                    ScheduleProductVariantValueId = scheduleValue.Id,
                    DayProductVariantId = dayAttribute.Id,
                    DayProductVariantValue = dayValue
                };
            }
            return query;     
        }
        public void DeleteScheduleReserved(AvailScheduleReserved inventory)
        {
            // Null input throws ArgumentNullException before the repository is touched; Insert and
            // Update below follow the same rule.
            if (inventory == null) throw new ArgumentNullException("inventory");
            
            _scheduleReservedRepository.Delete(inventory);

        }

        public void InsertScheduleReserved(AvailScheduleReserved inventory)
        {
            if (inventory == null) throw new ArgumentNullException("inventory");
      
            _scheduleReservedRepository.Insert(inventory);
        }

        public void UpdateScheduleReserved(AvailScheduleReserved inventory)
        {
            if (inventory == null) throw new ArgumentNullException("inventory");
            
            _scheduleReservedRepository.Update(inventory);
        }

        public bool CheckAvailability(int ProductId, DateTime DayValue, string scheduleAlias)
        {
            return true;
        }

		/// <summary>
		/// Uses the same validation and slot resolution as GetAvailScheduleReserved, but returns
		/// every matching row, so several reservations on one slot can be seen together.
		/// </summary>
		public IList<AvailScheduleReserved> GetAllAvailScheduleReserved(int productId, SportFacility facility, string attributeXml, bool createObjectWhenNull = false)
		{
			if (facility.FacilityType != FacilityType.Court)
				throw new ArgumentException("facility type should a Court");
			if (facility.ProductId != productId)
				throw new ArgumentException("product isn't a sport facility");

			IList<ProductVariantAttribute> pvaCollection = _productAttributeParser.ParseProductVariantAttributes(attributeXml);

			ProductVariantAttribute scheduleAttribute = pvaCollection.First(o => o.ProductAttributeId == _sportCenterSetting.ProdAttrId_CourtSchedule);
			ProductVariantAttributeValue scheduleValue = _productAttributeService.GetProductVariantAttributeValueById(int.Parse(_productAttributeParser.ParseValues(attributeXml, scheduleAttribute.Id).First()));
			ProductVariantAttribute dayAttribute = pvaCollection.First(o => o.ProductAttributeId == _sportCenterSetting.ProdAttrId_Day);
			DateTime dayValue = DateTime.Parse(_productAttributeParser.ParseValues(attributeXml, dayAttribute.Id).First());

			// ToList runs the query at once, so callers receive a materialized list rather than a
			// query they could filter further.
			var query = GetAllAvailScheduleReserved().Where(o =>
							o.ProductId == productId &&
							o.ScheduleProductVariantId == scheduleAttribute.Id &&
							o.DayProductVariantId == dayAttribute.Id &&
							o.ScheduleProductVariantValueId == scheduleValue.Id &&
							o.DayProductVariantValue == dayValue).ToList();

			// With no match and the flag set, the list holds one unsaved record built from the
			// parsed slot; otherwise it may be empty.
			if (createObjectWhenNull && !query.Any())
			{
				query = new List<AvailScheduleReserved>()
						{
				new AvailScheduleReserved
				{
					ProductId = facility.ProductId,
					CompanyId = facility.CompanyId,
					ScheduleProductVariantId = scheduleAttribute.Id,
					ScheduleProductVariantValueId = scheduleValue.Id,
					DayProductVariantId = dayAttribute.Id,
					DayProductVariantValue = dayValue
				}};
			}
			return query;
		}
		#endregion
	}
}
