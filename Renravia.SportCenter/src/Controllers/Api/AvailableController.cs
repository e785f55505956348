/*
 * Answers a court-availability search. It fills in defaults on the posted CourtSearchContext and
 * finds matching published products through IProductService. For each product it asks
 * ICourtScheduleService for schedules in a one-hour window from check-in. Each day's schedules
 * become one AvailCourtModel with slots sorted by start and a count of available slots; grouped
 * products also get a count of their published child products.
 */
using Renravia.SportCenter.Domain;
using Renravia.SportCenter.Models;
using Renravia.SportCenter.Services;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Services.Catalog;
using SmartStore.Web.Framework.WebApi;
using SmartStore.Web.Framework.WebApi.OData;
using SmartStore.Web.Framework.WebApi.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;

namespace Renravia.SportCenter.Controllers.Api
{
    [WebApiAuthenticate(Permission = "ManageCatalog")]
    public class AvailableController : ApiController
    {
        private readonly ICourtScheduleService _courtScheduleService;
        private readonly IProductService _productService;
        private readonly SportCenterSetting _sportCenterSetting;
        private readonly ISportFacilityService _sportFacilityService;


        public AvailableController(ICourtScheduleService courtScheduleService,
            IProductService productService,
            SportCenterSetting sportCenterSetting,
            ISportFacilityService sportFacilityService) {
            _courtScheduleService = courtScheduleService;
            _sportFacilityService = sportFacilityService;
            _productService = productService;
            _sportCenterSetting = sportCenterSetting;
        }

        /// <summary>
        /// The search context is read from the posted body. WebApiQueryable applies OData query
        /// options to the returned list, and paging is optional.
        /// </summary>
        [HttpPost]
        [WebApiQueryable(PagingOptional = true)]
        public IHttpActionResult Get(CourtSearchContext context)
        {

            if (!ModelState.IsValid)
                throw this.ExceptionInvalidModelState();



            // Without a check-in time the search starts IntervalBookingTimeInMinutes from now; an
            // interval of 30 at 10:00 gives 10:30.
            if (!context.CheckIn.HasValue)
            {
                context.CheckIn = DateTime.Now.AddMinutes(_sportCenterSetting.IntervalBookingTimeInMinutes);
            }

            if (!context.ProductType.HasValue)
            {
                return BadRequest("ProductType need to specified");
            }

            // With no explicit product ids, the search is narrowed to grouped products.
            if (!context.ProductIds.Any())
                context.ProductType = ProductType.GroupedProduct;

            IDictionary<DateTime, List<CourtSchedule>> schedules = null;
            var result = new List<AvailCourtModel>();

            // Only published products are searched, whatever the caller sent.
            context.IsPublished = true;


            foreach (var prod in _productService.SearchProducts(context))
            {
                // The window runs from check-in to 59 minutes later, e.g. 10:30 to 11:29, and the
                // returned schedules are keyed by day.
                schedules = _courtScheduleService.GetSchedules(prod.Id, context.CheckIn.Value, context.CheckIn.Value.AddMinutes(59), context.ShowAvailFrom, context.ShowAvailTo);

                result.AddRange( 
                    schedules.Select(o =>
                    {
                        // ProductId is taken from the day's first schedule; the two counters start
                        // at zero and are filled below.
                        var res = new AvailCourtModel
                        {
                            ProductId = o.Value.First().ProductId,
                            ProductType = prod.ProductType,
                            Day = o.Key,
                            AvailCourtFields = 0,
                            AvailHours = 0,
                            Avails = o.Value.OrderBy(v => v.StartProductVariantValue).ToList()
                        };

                        // AvailHours counts slots with Available status, so four slots with three
                        // available give 3.
                        res.AvailHours = res.Avails.Count(f => f.AvailStatus == AvailStatus.Available);
                        if (res.ProductType == ProductType.GroupedProduct)
                        {
                            // A grouped product's court count is the number of its published child
                            // products, found by a second search for each day.
                            res.AvailCourtFields = _productService.SearchProducts(new ProductSearchContext
                            {
                                IsPublished = true,
                                ParentGroupedProductId = prod.Id
                            }).Count;
                        }

                        return res;
                    }).ToList()
                );


            }





            return Ok(result);
        }
    }
}
