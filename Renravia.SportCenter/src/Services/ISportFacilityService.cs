using SmartStore.Core;
using System.Collections.Generic;
using System.Linq;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Customers;
using Renravia.SportCenter.Domain;

namespace Renravia.SportCenter.Services
{

    /// <summary>
    /// Facilities service interface
    /// </summary>
    public interface ISportFacilityService
    {
        /// <summary>
        /// Gets all facilities
        /// </summary>
        /// <returns></returns>
        IQueryable<SportFacility> GetFacilities();

        /// <summary>
        /// Gets all facilities paged
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        IPagedList<SportFacility> GetFacilities(int pageIndex, int pageSize);

        /// <summary>
        /// Returns the facility linked to the product, or null when there is none. Callers use the
        /// null to tell catalog products apart from facilities. If one product has several
        /// facilities, only one of them is returned.
        /// </summary>
        SportFacility GetFacilityByProductId(int productId);
		
		/// <summary>
        /// Deletes a facility
        /// </summary>
        /// <param name="facility">Facility</param>
        void DeleteFacility(SportFacility facility);

        /// <summary>
        /// Inserts a facility
        /// </summary>
        /// <param name="facility">Facility</param>
        void InsertFacility(SportFacility facility);

        /// <summary>
        /// Updates a facility
        /// </summary>
        /// <param name="facility">Facility</param>
        void UpdateFacility(SportFacility facility);
		
		 /// <summary>
        /// Gets all facilities of the given products
        /// </summary>
        /// <param name="productIds"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        IPagedList<SportFacility> GetFacilitiesByProductIds(
            IList<int> productIds,
			int pageIndex, int pageSize, FacilityType? type = null);
			
					
		/// <summary>
        /// Deletes the facilities of a product
        /// </summary>
        /// <param name="entity">Product</param>
        void DeleteFacilitiesByProduct(Product entity);

        /// <summary>
        /// Deletes the facilities of a company
        /// </summary>
        /// <param name="entity">Company member</param>
        void DeleteFacilitiesByCompany(CompanyMember entity);

        /// <summary>
        /// Inserts a facility
        /// </summary>
        /// <param name="facilityName"></param>
        /// <param name="companyId"></param>
        /// <param name="spcfactype"></param>
        /// <param name="courtTypeText"></param>
        void InsertFacility(string facilityName, int companyId, FacilityType spcfactype, string courtTypeText = null);

    }
}
