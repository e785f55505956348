/*
 * Declares the schedule and rate store used by the court controllers. It offers create, read,
 * update and delete for slots and prices, day-keyed lookups over a check-in window, and a bulk
 * change of rate and status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renravia.SportCenter.Domain;
using SmartStore.Core;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Orders;
using SmartStore.Services.Orders;

namespace Renravia.SportCenter.Services
{
	public interface ICourtScheduleService
	{
		IQueryable<CourtSchedule> GetAllSchedules();
		IPagedList<CourtSchedule> GetAllSchedules(int pageIndex, int pageSize);

		IQueryable<CourtSchedulePrice> GetAllScheduleRates();
		IPagedList<CourtSchedulePrice> GetAllScheduleRates(int pageIndex, int pageSize);

		CourtSchedule GetSchedule(int id);

		CourtSchedule GetScheduleToBook(Product product, SportFacility facility, string attributeXml);

		IDictionary<DateTime, List<CourtSchedule>> GetSchedules(int productId, DateTime checkIn, DateTime checkOut,
			DateTime? start = null, DateTime? end = null);
		/// <summary>
		/// Returns slots keyed by day. The controllers join these to GetScheduleRates by day key
		/// and then InvTypeItem_Id, so the same arguments must yield matching keys.
		/// </summary>
		IDictionary<DateTime, List<CourtSchedule>> GetSchedules(Product product, SportFacility facility, DateTime checkIn, DateTime checkOut,
			DateTime? displayFromDate = null, DateTime? displayToDate = null, IList<int> masterScheduleIds = null);

		CourtSchedulePrice GetScheduleRate(int id);

		void DeleteSchedule(CourtSchedule record, bool raiseEvent = true);
		void InsertSchedule(CourtSchedule record, bool raiseEvent = true);
		void UpdateSchedule(CourtSchedule record, bool raiseEvent = true);

		void DeletePrice(CourtSchedulePrice record, bool raiseEvent = true);
		void InsertPrice(CourtSchedulePrice record, bool raiseEvent = true);
		void UpdatePrice(CourtSchedulePrice record, bool raiseEvent = true);

		/// <summary>
		/// Takes the same parameters as the product-based GetSchedules, so both can be called with
		/// one set of arguments.
		/// </summary>
		IDictionary<DateTime, List<CourtSchedulePrice>> GetScheduleRates(Product product, SportFacility facility, DateTime checkIn, DateTime checkOut,
			DateTime? displayFromDate = null, DateTime? displayToDate = null, IList<int> masterScheduleIds = null);

		/// <summary>
		/// Takes one rate, one availability status, the master schedule ids and the range from
		/// bulkStart to bulkEnd, and returns a bool.
		/// </summary>
		bool BulkUpdate(Product product, SportFacility facility, DateTime bulkStart, DateTime bulkEnd, IList<int> masterScheduleIds, decimal bulkSchRate, AvailStatus bulkAvailStatus);
	}
}
