/*
 * Serves the bookable slots of one court product for each day in a window, with each slot priced
 * from that day's rate list. Get resolves the facility and the product from the same id and builds
 * a one-hour check-in window in facility-local time. It parses the optional display bounds, then
 * calls the schedule service twice with identical arguments, once for slots and once for rates.
 * The two results are joined by day key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Renravia.SportCenter.Domain;
using Renravia.SportCenter.Helpers;
using Renravia.SportCenter.Models;
using Renravia.SportCenter.Services;
using SmartStore;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Services.Catalog;
using SmartStore.Web.Framework.WebApi;
using SmartStore.Web.Framework.WebApi.OData;
using SmartStore.Web.Framework.WebApi.Security;

namespace Renravia.SportCenter.Controllers.Api
{
	[WebApiAuthenticate(Permission = "ManageCatalog")]
	public class CourtSchedulesController : ApiController
	{
		private readonly ISportFacilityService _sportFacilityService;
		private readonly ICourtScheduleService _courtScheduleService;
		private readonly IProductService _productService;
		private readonly SportCenterSetting _sportCenterSetting;

		public CourtSchedulesController(
			ICourtScheduleService courtScheduleService,
			IProductService productService,
			SportCenterSetting sportCenterSetting,
			ISportFacilityService sportFacilityService)
		{
			this._courtScheduleService = courtScheduleService;
			this._sportFacilityService = sportFacilityService;
			this._productService = productService;
			this._sportCenterSetting = sportCenterSetting;
		}

		[WebApiQueryable(PagingOptional = true)]
		public IHttpActionResult Get([FromUri]int pid, [FromUri]string ci = null, [FromUri]string co = null, [FromUri]string s = null, [FromUri]string e = null)
		{
			if (!base.ModelState.IsValid)
				throw this.ExceptionInvalidModelState();

			var f = this._sportFacilityService.GetFacilityByProductId(pid);
			var p = _productService.GetProductById(pid);

			if (p == null || f == null)
			{
				return BadRequest();
			}

			// Facility-local current time. It is the default check-in and is also used to detect a
			// same-day request.
			var dt = f.DateTimeNow();
			var checkIn = dt;
			if (!string.IsNullOrEmpty(ci) && !DateTime.TryParse(ci, out checkIn))
				return BadRequest();

			// A check-in on today's date, including the default used when ci is absent, moves to
			// now plus the booking interval and drops any time given in ci. For example, at 14:20
			// with a 30-minute interval, check-in becomes 14:50.
			if(checkIn.Date == dt.Date)
			{
				checkIn = dt.AddMinutes(_sportCenterSetting.IntervalBookingTimeInMinutes);
			}


			// The window ends 59 minutes after check-in, so a 14:50 check-in gives 14:50 to 15:49.
			var checkOut = checkIn.AddMinutes(59);
			DateTime? displayFromDate,
						displayToDate;
			DateTime day;

			// s and e only bound which days are shown. An unparsable value rejects the request,
			// and an absent one passes null.
			if (s.HasValue())
			{
				if (!DateTime.TryParse(s, out day))
					return BadRequest();
				displayFromDate = day;
			}
			else
			{
				displayFromDate = null;
			}

			if (e.HasValue())
			{
				if (!DateTime.TryParse(e, out day))
					return BadRequest();
				displayToDate = day;
			}
			else
			{
				displayToDate = null;
			}

			var availSchedules = _courtScheduleService.GetSchedules(p, f, checkIn, checkOut, displayFromDate, displayToDate);
			var prices = _courtScheduleService.GetScheduleRates(p, f, checkIn, checkOut, displayFromDate, displayToDate);


			var result = new List<AvailCourtModel>();

			// Every slot day must also be a key in the rates dictionary, with an entry for each
			// slot's InvTypeItem_Id, or the indexer or First throws.
			availSchedules.Each(k =>
			{

				//set priceof schedule
				k.Value.ForEach(sch => sch.Price = prices[k.Key]
						.First(o => o.InvTypeItem_Id == sch.InvTypeItem_Id)
						.Price);

				result.Add(new AvailCourtModel
				{
					ProductId = k.Value.First().ProductId,
					Day = k.Key,
					Avails = k.Value.OrderBy(v => v.StartProductVariantValue).ToList(),
					Prices = prices[k.Key].OrderBy(v => v.InvTypeItem_Id).ToList()
				});
			});

			return Ok(result);


		}
	}
}
