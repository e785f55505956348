/*
 * Returns a customer's visible cart of one type in the current store, reshaped into court
 * bookings. Cart items are grouped by product and parent grouped product. One model is built per
 * parent, with one entry per child court. Each item's serialized attributes are decoded into a
 * reserved schedule and a price record. Prices stay at zero, and only ids, the day and the times
 * come from the cart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Renravia.SportCenter.Domain;
using Renravia.SportCenter.Models;
using SmartStore;
using SmartStore.Collections;
using SmartStore.Core.Domain.Orders;
using SmartStore.Core.Logging;
using SmartStore.Services.Catalog;
using SmartStore.Services.Customers;
using SmartStore.Web.Framework.WebApi.Security;


namespace Renravia.SportCenter.Controllers.Api
{
	[WebApiAuthenticate(Permission = "ManageCatalog")]
	public class ShoppingCartsController : ApiController
	{
		private readonly ICustomerService _customerService;
		private readonly IProductAttributeParser _productAttributeParser;
		private readonly SmartStore.Core.IStoreContext _storeContext;
		private readonly SmartStore.Core.IWorkContext _workContext;

		public ShoppingCartsController(
            ICustomerService customerService,
            IProductAttributeParser productAttributeParser,
			SmartStore.Core.IStoreContext storeContext,
			SmartStore.Core.IWorkContext workContext
		)
        {
			this._workContext = workContext;
            this._customerService = customerService;
			this._storeContext = storeContext;
            this._productAttributeParser = productAttributeParser;
        }

        public IHttpActionResult Get([FromUri]int cid, [FromUri]ShoppingCartType type)
        {
            var cust = _customerService.GetCustomerById(cid);

            // An unknown customer id returns 400 before any cart lookup.
            if (cust == null)
            {
                return BadRequest();
            }

            var cart = cust.GetCartItems(type, _storeContext.CurrentStore.Id, includeHidden: false);
            var models = new List<ShoppingCartModel>();

            PrepareShoppingCartModel(models, cart);

			return Ok(models);
		}

		/// <summary>
		/// Appends to models and reuses an existing entry with the same parent id, so items under
		/// one parent collect in a single parent model.
		/// </summary>
		private void PrepareShoppingCartModel(
			IList<ShoppingCartModel> models,
			IList<OrganizedShoppingCartItem> cart,
			bool isEditable = true,
			bool validateCheckoutAttributes = false,
			bool prepareEstimateShippingIfEnabled = true,
			bool setEstimateShippingDefaultAddress = true,
			bool prepareAndDisplayOrderReviewData = false)
		{
			// Group court item.
			var groupedCartItems = from c in cart
								   group c by new { c.Item.ProductId, c.Item.Product.ParentGroupedProductId } into g
								   select new
								   {
									   parentId = g.Key.ParentGroupedProductId,
									   pid = g.Key.ProductId,
									   items = g.ToList()
								   };

			// Products with the same parent id value, including standalone ones sharing the same
			// value, end up together in one parent model.
			var bundleParentProductIds = groupedCartItems.Select(o => o.parentId).Distinct();

			foreach (var ppid in bundleParentProductIds)
			{
				var parentModel = models.FirstOrDefault(o => o.ProductParentId == ppid);
				if (parentModel == null)
				{
					parentModel = new ShoppingCartModel
					{
						ProductParentId = ppid,
						Courts = new List<ShoppingCartItemModel>()
					};
					models.Add(parentModel);
				}

				var cartItems = groupedCartItems.Where(o => o.parentId == ppid);

				foreach (var c in cartItems)
				{
					var model = parentModel.Courts.FirstOrDefault(o => o.ProductId == c.pid);

					if (model == null)
					{
						model = new ShoppingCartItemModel
						{
							ProductId = c.pid
						};

						parentModel.Courts.Add(model);
					}
					// The lists are recreated for each group. A product has one parent, so within
					// one call only this group adds to this court's entries.
					model.Schedules = new List<CourtSchedule>();
					model.Prices = new List<CourtSchedulePrice>();

					foreach (var item in c.items)
					{
						// Attribute order matters. The first three attributes are read as day,
						// start and end, and the first value of the fourth is read as a
						// colon-separated triple. Fewer than four attributes throws.
						var m = _productAttributeParser.DeserializeProductVariantAttributes(item.Item.AttributesXml);

						var keys = m.Keys.ToArray();
						var vals = m.Values.ToArray();

                        // The split keeps at most three parts. "5:120:7" gives InvTypeItem_Id 5,
                        // schedule Id 120 and price Id 7, and any further colons stay in the third
                        // part.
                        var attrVals = vals[3].ElementAt(0).Split(":".ToCharArray(), 3);

                        model.Schedules.Add(new CourtSchedule
						{
							ProductId = c.pid,
                            ShoppingCartItemId = item.Item.Id,
							AvailStatus = AvailStatus.Reserved,
							InvTypeItem_Id = int.Parse(attrVals[0]),
							Price = decimal.Zero,
							Id = int.Parse(attrVals[1]),

							DayProductVariantId = keys[0],
							DayProductVariantValue = DateTime.Parse(vals[0].ElementAt(0)),

							StartProductVariantId = keys[1],
							StartProductVariantValue = DateTime.Parse(vals[1].ElementAt(0)),

							EndProductVariantId = keys[2],
							EndProductVariantValue = DateTime.Parse(vals[2].ElementAt(0)),
                        });

                        model.Prices.Add(new CourtSchedulePrice
                        {
                            Id = int.Parse(attrVals[2]),
                            DayProductVariantId = keys[0],
                            DayProductVariantValue = DateTime.Parse(vals[0].ElementAt(0)),
                            Price = decimal.Zero,
                            InvTypeItem_Id = int.Parse(attrVals[0]),
                            ProductId = c.pid
                        });
					}
				}
			}

		}
	}
}
