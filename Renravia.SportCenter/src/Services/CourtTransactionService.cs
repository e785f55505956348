/*
 * Keeps court transactions in one repository and reports changes as entity events. Insert, update
 * and delete each reject a null record with ArgumentNullException, write it through the
 * repository, and only then publish the matching event, so a write that throws publishes nothing.
 * Reads use the repository's queryable table: the whole table, a page ordered by Id, or the one
 * transaction of an order item's slot.
 */
using System;
using System.Linq;
using Renravia.SportCenter.Domain;
using SmartStore.Core;
using SmartStore.Core.Data;
using SmartStore.Core.Domain.Orders;
using SmartStore.Core.Events;

namespace Renravia.SportCenter.Services
{
    /// <summary>
    /// Court transactions: the paid slots of orders, invoiced to the sport company
    /// </summary>
    public class CourtTransactionService : ICourtTransactionService
    {
        private readonly IRepository<CourtTransaction> _transactionRepository;
        private readonly IEventPublisher _eventPublisher;

        public CourtTransactionService(IRepository<CourtTransaction> transactionRepository, IEventPublisher eventPublisher)
        {
            _transactionRepository = transactionRepository;
            _eventPublisher = eventPublisher;
        }

        public void DeleteCourtTransaction(CourtTransaction record)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            _transactionRepository.Delete(record);
            _eventPublisher.EntityDeleted(record);
        }

        public void InsertCourtTransaction(CourtTransaction record)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            _transactionRepository.Insert(record);
            _eventPublisher.EntityInserted(record);
        }

        public void UpdateCourtTransaction(CourtTransaction record)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            _transactionRepository.Update(record);
            _eventPublisher.EntityUpdated(record);
        }

        public IQueryable<CourtTransaction> GetAllCourtTransactions()
        {
            // The table comes back with no filter, so cancelled rows are included; callers add
            // Where and OrderBy to it, and nothing runs until they enumerate it.
            return _transactionRepository.Table;
        }

        public IPagedList<CourtTransaction> GetAllCourtTransactions(int pageIndex, int pageSize)
        {
            // Ordering by Id gives every page the same order; pageIndex counts from zero, so index
            // 2 with size 10 covers rows 21 to 30.
            return new PagedList<CourtTransaction>(GetAllCourtTransactions().OrderBy(o => o.Id), pageIndex, pageSize);
        }

        /// <summary>
        /// Gets the transaction of an order item's slot; without isCancel a cancelled one does not count
        /// </summary>
        public CourtTransaction GetCourtTransaction(Order order, OrderItem item, CourtSchedule inventory, bool isCancel = false)
        {
            // The schedule's slot start is compared with the stored UTC start as it is, with no
            // conversion. With isCancel true the status test drops out, so cancelled and live
            // transactions both match. No ordering is applied, so when several rows match, which
            // one comes back is not fixed; when none match, the result is null.
            return GetAllCourtTransactions().FirstOrDefault(o =>
                o.OrderId == order.Id &&
                o.OrderItemId == item.Id &&
                o.ProductId == inventory.ProductId &&
                o.StartProductVariantValueUTC == inventory.StartProductVariantValue &&
                (isCancel || (o.TransactionStatus != CourtTransactionStatus.Cancelled && o.TransactionStatus != CourtTransactionStatus.CancelledBeforePayment)));
        }
    }
}
