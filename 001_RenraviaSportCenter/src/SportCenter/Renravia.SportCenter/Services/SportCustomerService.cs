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
using Renravia.SportCenter.Domain.Enums;

namespace Renravia.SportCenter.Services
{
	public class SportCustomerService : ISportCustomerService
	{
		public void DeleteCustomer(SportCustomer customer)
		{
			throw new NotImplementedException();
		}

		public void InsertCustomer(SportCustomer customer)
		{
			throw new NotImplementedException();
		}

		public void InsertMemberDuesTransaction(MemberDuesTransaction transaction)
		{
			throw new NotImplementedException();
		}

		public void UpdateCustomer(SportCustomer customer)
		{
			throw new NotImplementedException();
		}

		public void UpdateMemberDuesTransaction(MemberDuesTransaction transaction)
		{
			throw new NotImplementedException();
		}
	}
}
