/*
 * Provides null-checked insert, update and delete for SportCustomer records, plus insert and
 * update for MemberDuesTransaction records, each forwarding to its own repository. The two
 * repositories are independent; nothing here links a dues transaction to a customer or saves both
 * together.
 */
using System;
using Renravia.SportCenter.Domain;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Localization;
using SmartStore.Core.Data;
using SmartStore.Core;
using SmartStore.Core.Domain.Common;
using SmartStore.Core.Domain.Customers;
using SmartStore.Services.Security;
using SmartStore.Utilities;
using SmartStore.Services.Catalog;

namespace Renravia.SportCenter.Services
{
	public class SportCustomerService : ISportCustomerService
	{
		private readonly IRepository<SportCustomer> _customerRepository;
		private readonly IRepository<MemberDuesTransaction> _duesRepository;

		public SportCustomerService(IRepository<SportCustomer> customerRepository, IRepository<MemberDuesTransaction> duesRepository)
		{
			_customerRepository = customerRepository;
			_duesRepository = duesRepository;
		}

		public void DeleteCustomer(SportCustomer customer)
		{
			// Each write method throws ArgumentNullException on null so a missing entity surfaces
			// at the call site rather than inside the repository.
			if (customer == null)
				throw new ArgumentNullException("customer");

			_customerRepository.Delete(customer);
		}

		public void InsertCustomer(SportCustomer customer)
		{
			if (customer == null)
				throw new ArgumentNullException("customer");

			_customerRepository.Insert(customer);
		}

		/// <summary>
		/// Dues transactions can be added and changed but have no delete here.
		/// </summary>
		public void InsertMemberDuesTransaction(MemberDuesTransaction transaction)
		{
			if (transaction == null)
				throw new ArgumentNullException("transaction");

			_duesRepository.Insert(transaction);
		}

		public void UpdateCustomer(SportCustomer customer)
		{
			if (customer == null)
				throw new ArgumentNullException("customer");

			_customerRepository.Update(customer);
		}

		public void UpdateMemberDuesTransaction(MemberDuesTransaction transaction)
		{
			if (transaction == null)
				throw new ArgumentNullException("transaction");

			_duesRepository.Update(transaction);
		}
	}
}
