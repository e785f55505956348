/*
 * Declares storage for court transactions, each tied to an order, an order item and a schedule
 * slot.
 */
using System.Data.Entity;
using System.Linq;
using System.Web;
using Renravia.SportCenter.Domain;
using SmartStore.Core;
using SmartStore.Core.Domain.Orders;

namespace Renravia.SportCenter.Services
{
	public interface ICourtTransactionService
	{
		void DeleteCourtTransaction(CourtTransaction record);
		void InsertCourtTransaction(CourtTransaction record); 
		void UpdateCourtTransaction(CourtTransaction record);

		IQueryable<CourtTransaction> GetAllCourtTransactions();
		IPagedList<CourtTransaction> GetAllCourtTransactions(int pageIndex, int pageSize);
		/// <summary>
		/// Takes the order, the order item and the schedule slot together, plus an isCancel flag
		/// that defaults to false.
		/// </summary>
		CourtTransaction GetCourtTransaction(Order order, OrderItem item, CourtSchedule inventory, bool isCancel = false);
	}
}
