/*
 * Declares storage for sport companies: queryable and paged listing, lookup by company id, and
 * insert, update and delete.
 */
using SmartStore.Core;
using Renravia.SportCenter.Domain;
using System.Linq;
using SmartStore.Services.Directory;

namespace Renravia.SportCenter.Services
{
	public interface ISportCompanyService
	{
		IQueryable<SportCompany> GetSportCompanies();
		/// <summary>
		/// The paged form takes a loadTestCompanies flag that defaults to false.
		/// </summary>
		IPagedList<SportCompany> GetSportCompanies(int pageIndex, int pageSize, bool loadTestCompanies = false);
        SportCompany GetSportCompanybyCompanyId(int companyId);
		void DeleteSportCompany(SportCompany company);
		void InsertSportCompany(SportCompany company);
		void UpdateSportCompany(SportCompany company);
	}
}
