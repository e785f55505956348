/*
 * Reports how many one-hour slots starting ten minutes from now are open on a court product. For a
 * grouped product it sums this across the child courts. Each court's facility supplies its local
 * clock and the schedule service supplies the slots. Only the first day list in the returned
 * dictionary is counted.
 */
using SmartStore.Web.Framework.WebApi.Security;
using Renravia.SportCenter.Models;
using System;
using System.Linq;
using System.Web.Http;
using Renravia.SportCenter.Helpers;
using Renravia.SportCenter.Services;
using SmartStore.Services.Catalog;
using Renravia.SportCenter.Domain;

namespace Renravia.SportCenter.Controllers.Api
{
	[WebApiAuthenticate(Permission = "ManageCatalog")]
	public class CourtsController : ApiController
	{
		private readonly IProductService _productService;
		private readonly ISportFacilityService _sportFacilityService;
		private readonly ICourtScheduleService _availScheduleService;

		public CourtsController(
			IProductService productService,
			ISportFacilityService sportFacilityService,
			ICourtScheduleService availScheduleService
			)
		{
			this._productService = productService;
			this._availScheduleService = availScheduleService;
			this._sportFacilityService = sportFacilityService;
		}

        public CourtDetailModel Get([FromUri]int id)
        {
            var p = _productService.GetProductById(id);
            // Default reply with no court count and zero hours. A missing or bundled product
            // returns this with Product unset.
            var result = new CourtDetailModel { AvailCourtFields = null, AvailHours = 0 };
            if (p != null && p.ProductType != SmartStore.Core.Domain.Catalog.ProductType.BundledProduct)
            {
                // These DateTime.Now values are replaced by facility-local time before they are
                // used.
                var now = DateTime.Now;
                var start = DateTime.Now;
                var end = DateTime.Now;
                result.Product = p;

                if (p.ProductType == SmartStore.Core.Domain.Catalog.ProductType.GroupedProduct)
                {
                    // The count starts at zero only for groups and counts only children that have
                    // a facility, so a group of three with one unmapped child gives 2.
                    result.AvailCourtFields = 0;
                    foreach (var courtProd in _productService.SearchProducts(new ProductSearchContext { ParentGroupedProductId = p.Id }).ToList())
                    {
                        var facility = _sportFacilityService.GetFacilityByProductId(courtProd.Id);

                        if (facility == null)
                            continue;

                        now = facility.DateTimeNow();
                        start = now.AddMinutes(10);
                        end = start.AddHours(1);

                        var availSchedules = _availScheduleService.GetSchedules(courtProd, facility, start, end);
                        // Hours add up across children. A child whose schedule dictionary is empty
                        // adds 0 through the null-conditional and ?? 0.
                        result.AvailHours += availSchedules.Values.FirstOrDefault()?.Count(o => o.AvailStatus == AvailStatus.Available) ?? 0;
                        result.AvailCourtFields = result.AvailCourtFields + 1;
                    }
                }
                else
                {
                    var facility = _sportFacilityService.GetFacilityByProductId(id);
                    // A single court without a facility returns with Product set but
                    // AvailCourtFields still null.
                    if (facility == null)
                        return result;

                    now = facility.DateTimeNow();
                    start = now.AddMinutes(10);
                    end = start.AddHours(1);

                    var availSchedules = _availScheduleService.GetSchedules(p, facility, start, end);
                    result.AvailHours = availSchedules.Values.FirstOrDefault()?.Count(o => o.AvailStatus == AvailStatus.Available) ?? 0;
                }
            }
            return result;
        }
    }
}
