/*
 * Declares storage operations for inventory types and their items, with item lookups exposed under
 * the name master schedule.
 */
using System.Data.Entity;
using System.Linq;
using System.Web;
using Renravia.SportCenter.Domain;
using SmartStore;
using SmartStore.Core;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Media;
using SmartStore.Core.Domain.Orders;
using SmartStore.Core.Logging;
using SmartStore.Services.Media;

namespace Renravia.SportCenter.Services
{
	public interface ICourtInvTypeService
	{
		IQueryable<CourtInvType> GetAllInvTypes();
		IPagedList<CourtInvType> GetAllInvTypes(int pageIndex, int pageSize);
		void DeleteInvType(CourtInvType record);
		void InsertInvType(CourtInvType record);
		void UpdateInvType(CourtInvType record);

		void DeleteInvTypeItem(CourtInvTypeItem record);
		void InsertInvTypeItem(CourtInvTypeItem record);
		void UpdateInvTypeItem(CourtInvTypeItem record);

		/// <summary>
		/// Resolves the inventory type attached to one product id.
		/// </summary>
		CourtInvType GetInvTypeByProductId(int productId);

		/// <summary>
		/// Master schedules are CourtInvTypeItem records, so these read the same entities that the
		/// item insert, update and delete methods write.
		/// </summary>
		IQueryable<CourtInvTypeItem> GetAllMasterSchedules();
		CourtInvTypeItem GetMasterScheduleById(int masterScheduleId);
	}
}
