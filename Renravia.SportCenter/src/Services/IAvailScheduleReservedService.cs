/*
 * Contract for the reservation service. Three GetAllAvailScheduleReserved overloads return the raw
 * query, a page ordered by product, or every row for one slot parsed from attribute XML. The
 * single-slot lookup can build an unsaved record, and insert, update and delete persist records.
 */
using System.Collections.Generic;
using System.Linq;
using SmartStore.Core;
using Renravia.SportCenter.Domain;

namespace Renravia.SportCenter.Services
{
    public interface IAvailScheduleReservedService
    {
		#region Court Inventories methods

		IQueryable<AvailScheduleReserved> GetAllAvailScheduleReserved();

		IPagedList<AvailScheduleReserved> GetAllAvailScheduleReserved(int pageIndex, int pageSize);
		
		AvailScheduleReserved GetAvailScheduleReservedById(int inventoryId);

		AvailScheduleReserved GetAvailScheduleReserved(int productId, SportFacility facility, string attributeXml, bool createObjectWhenNull = false); 

		IList<AvailScheduleReserved> GetAllAvailScheduleReserved(int productId, SportFacility facility, string attributeXml, bool createObjectWhenNull = false); 

		void DeleteScheduleReserved(AvailScheduleReserved record);

		void InsertScheduleReserved(AvailScheduleReserved record);

		void UpdateScheduleReserved(AvailScheduleReserved record);
        #endregion
    }
}
