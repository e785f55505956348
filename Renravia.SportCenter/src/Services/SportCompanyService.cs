/*
 * Wraps the SportCompany repository with create, update and delete operations and read queries.
 * Writes reject a null entity before touching the repository. Reads build on the repository's
 * Table, so filters compose onto the query, and lookup by CompanyId reuses the unfiltered
 * queryable.
 */
using System;
using System.Data;
using System.Linq;
using SmartStore.Core.Data;
using SmartStore.Core;
using SmartStore.Services.Catalog;
using SmartStore.Services.Shipping;
using SmartStore.Services.Stores;
using SmartStore.Services.Orders;
using Renravia.SportCenter.Domain;
using SmartStore.Services.Directory;

namespace Renravia.SportCenter.Services
{
    public class SportCompanyService : ISportCompanyService
    {
        private readonly IRepository<SportFacility> _prodSpcRepository;
        private readonly IStoreService _storeService;
        private readonly IProductService _productService;
        private readonly IShippingService _shippingService;
        private readonly ICountryService _countryService;
        private readonly IStateProvinceService _stateProvinceService;
        private readonly IRepository<SportCompany> _spcCompanyRepository;
        public SportCompanyService
        (
            IRepository<SportFacility> prodSpcRepository,
            IStoreService storeService,
            IProductService productService,
            IShippingService shippingService,
            ICountryService countryService, 
            IRepository<SportCompany> spcCompanyRepository,
            IStateProvinceService stateProvinceService
        )
        {
            this._prodSpcRepository = prodSpcRepository;
            this._storeService = storeService;
            this._productService = productService;
            this._shippingService = shippingService;
            this._countryService = countryService;
            this._stateProvinceService = stateProvinceService;
            this._spcCompanyRepository = spcCompanyRepository;
        }

        public void DeleteSportCompany(SportCompany spccompany)
        {
            // Fails fast with ArgumentNullException instead of passing null on to the repository.
            if (spccompany == null)
                throw new ArgumentNullException("spccompany");

			_spcCompanyRepository.Delete(spccompany);
        }

		public void InsertSportCompany(SportCompany spccompany)
		{
			if (spccompany == null)
				throw new ArgumentNullException("spccompany");

			_spcCompanyRepository.Insert(spccompany);
		}

		public void UpdateSportCompany(SportCompany spccompany)
		{
			if (spccompany == null)
				throw new ArgumentNullException("spccompany");

			_spcCompanyRepository.Update(spccompany);
		}

		public IQueryable<SportCompany> GetSportCompanies()
		{
			// Returns an unexecuted query that includes test companies; callers can add filters
			// before it runs.
			return _spcCompanyRepository.Table.Select(f => f);
		}

		public IPagedList<SportCompany> GetSportCompanies(int pageIndex, int pageSize, bool loadTestCompanies = false)
		{
			// Passing loadTestCompanies as true disables the IsTest filter; ordering by Id gives
			// paging a fixed order so consecutive pages don't overlap or skip rows.
			var query = from company in _spcCompanyRepository.Table
						where loadTestCompanies || !company.IsTest
						orderby company.Id
						select company;

			// PagedList receives the query with the index and size and does the page slicing.
			return new PagedList<SportCompany>(query, pageIndex, pageSize);
		}

		public SportCompany GetSportCompanybyCompanyId(int companyId)
		{
			// Matches the CompanyId column rather than the entity Id, test companies included;
			// returns null when no company matches.
			return GetSportCompanies().FirstOrDefault(o => o.CompanyId == companyId);
		}
    }
}
