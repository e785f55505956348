/*
 * Adds a booked set of court slots to the shopping cart. For the requested product it finds four
 * configured attributes (day, start, end and an inventory code) and builds SmartStore attribute
 * form keys for them. It then calls AddToCart once for each slot in the request. Warnings from
 * each add are collected per slot, keyed by start time, and returned in the response.
 */
using Renravia.SportCenter.Domain;
using Renravia.SportCenter.Models;
using Renravia.SportCenter.Services;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Services;
using SmartStore.Services.Catalog;
using SmartStore.Services.Directory;
using SmartStore.Services.Orders;
using SmartStore.Web.Framework.WebApi.Security;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.Http;

namespace Renravia.SportCenter.Controllers.Api
{
    [WebApiAuthenticate(Permission = "ManageOrder")]
    public class BookingController : ApiController
    {
        private readonly ICurrencyService _currencyService;
        private readonly IProductService _productService;
        private readonly SportCenterSetting _setting;
        private readonly IShoppingCartService _shoppingCartService;
        private readonly ICommonServices _services;

        public BookingController(SportCenterSetting setting,
            IShoppingCartService shoppingCartService,
            ICurrencyService currencyService,
            ICommonServices services,
            IProductService productService
            ) {
            this._setting = setting;
            this._shoppingCartService = shoppingCartService;
            this._currencyService = currencyService;
            this._productService = productService;
            this._services = services;

        }

        /// <summary>
        /// Slots are added one at a time with quantity 1, so a request with three Avails makes
        /// three separate cart adds, each with its own attribute values.
        /// </summary>
        public BookingResponse Post(AvailCourtModel request)
        {
            var product = _productService.GetProductById(request.ProductId);
            NameValueCollection nameValueCollection = new NameValueCollection();
            decimal customerEnteredPriceConverted;
            // The customer-entered price passed to every add is zero.
            customerEnteredPriceConverted = new decimal();

            var result = new BookingResponse
            {
                Warnings = new Dictionary<string, List<string>>()
            };

            // Each First call below throws when the product lacks the attribute id configured in
            // SportCenterSetting, so booking requires all four attributes on the product.
            var productVariantAttributes = product.ProductVariantAttributes.ToList();

            var prodVarAttr_day = productVariantAttributes.First(o => o.ProductAttributeId == _setting.ProdAttrId_Day);
            // Keys follow product_attribute_{productId}_0_{attributeId}_{variantAttributeId};
            // product 5, attribute 7 and mapping 12 give product_attribute_5_0_7_12.
            string fKey = $"product_attribute_{request.ProductId}_{0}_{prodVarAttr_day.ProductAttributeId}_{prodVarAttr_day.Id}";

            var prodVarAttr_st = productVariantAttributes.First(o => o.ProductAttributeId == _setting.ProdAttrId_Start);
            string sKey = $"product_attribute_{request.ProductId}_{0}_{prodVarAttr_st.ProductAttributeId}_{prodVarAttr_st.Id}";

            var prodVarAttr_end = productVariantAttributes.First(o => o.ProductAttributeId == _setting.ProdAttrId_End);
            string eKey = $"product_attribute_{request.ProductId}_{0}_{prodVarAttr_end.ProductAttributeId}_{prodVarAttr_end.Id}";

            var prodVarAttr_code = productVariantAttributes.First(o => o.ProductAttributeId == _setting.ProdAttrId_InvTypeCode);
            string cKey = $"product_attribute_{request.ProductId}_{0}_{prodVarAttr_code.ProductAttributeId}_{prodVarAttr_code.Id}";

            AddToCartContext ctx = null;
            foreach(var item in request.Avails)
            {

                // A fresh form for each slot keeps one slot's values out of the next add.
                nameValueCollection = new NameValueCollection();
                // The day attribute is split into _day, _month and _year entries on the base key.
                nameValueCollection.Add(fKey + "_day", request.Day.Day.ToString());
                nameValueCollection.Add(fKey + "_month", request.Day.Month.ToString());
                nameValueCollection.Add(fKey + "_year", request.Day.Year.ToString());
                // Start and end are written in sortable format, yyyy-MM-ddTHH:mm:ss.
                nameValueCollection.Add(sKey, item.StartProductVariantValue.ToString("s"));
                nameValueCollection.Add(eKey, item.EndProductVariantValue.ToString("s"));
                // The code value joins the inventory type item id, the schedule id and the
                // matching price id with colons; with no matching price, item 3 and schedule 44
                // give 3:44:0.
                nameValueCollection.Add(cKey, $"{item.InvTypeItem_Id}:{item.Id}:{request.Prices?.FirstOrDefault(o => o.InvTypeItem_Id == item.InvTypeItem_Id)?.Id ?? 0}");

                ctx = new AddToCartContext
                {
                    Product = product,
                    AttributeForm = nameValueCollection,
                    CartType = SmartStore.Core.Domain.Orders.ShoppingCartType.ShoppingCart,
                    CustomerEnteredPrice = customerEnteredPriceConverted,
                    Quantity = 1,
                    AddRequiredProducts = true
                };



                // Problems from the add are read from ctx.Warnings afterwards.
                _shoppingCartService.AddToCart(ctx);


                // si existen anotaciones capturamos.
                if (ctx.Warnings.Any())
                {
                    // Warnings are keyed by the slot start in sortable format, so each slot's
                    // messages stay separate.
                    result.Warnings.Add(item.StartProductVariantValue.ToString("s"), ctx.Warnings);
                }
            }

            return result;
        }
    }
}
