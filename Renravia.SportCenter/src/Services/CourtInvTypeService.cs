/*
 * Reads and writes master schedules: CourtInvType records, each tied to a product, and their
 * CourtInvTypeItem entries. Queries return the repositories' IQueryable tables, so callers can add
 * filters before anything runs against the database. Every insert, update and delete throws
 * ArgumentNullException on null. It then writes through the repository and publishes the matching
 * entity event. The event is published only after the repository call returns, so subscribers see
 * only changes the repository accepted.
 */
using System;
using System.Linq;
using Renravia.SportCenter.Domain;
using SmartStore.Core;
using SmartStore.Core.Data;
using SmartStore.Core.Events;

namespace Renravia.SportCenter.Services
{
    /// <summary>
    /// Master schedules (CourtInvType with its hourly CourtInvTypeItems) of a court
    /// </summary>
    public class CourtInvTypeService : ICourtInvTypeService
    {
        private readonly IRepository<CourtInvType> _invTypeRepository;
        private readonly IRepository<CourtInvTypeItem> _invTypeItemRepository;
        private readonly IEventPublisher _eventPublisher;

        public CourtInvTypeService(
            IRepository<CourtInvType> invTypeRepository,
            IRepository<CourtInvTypeItem> invTypeItemRepository,
            IEventPublisher eventPublisher)
        {
            _invTypeRepository = invTypeRepository;
            _invTypeItemRepository = invTypeItemRepository;
            _eventPublisher = eventPublisher;
        }

        /// <summary>
        /// The query has not run yet. Each enumeration hits the database again.
        /// </summary>
        public IQueryable<CourtInvType> GetAllInvTypes()
        {
            return _invTypeRepository.Table;
        }

        public IPagedList<CourtInvType> GetAllInvTypes(int pageIndex, int pageSize)
        {
            // The sort by ProductId gives the pages a stable order. A page index past the end
            // gives an empty page.
            return new PagedList<CourtInvType>(GetAllInvTypes().OrderBy(o => o.ProductId), pageIndex, pageSize);
        }

        /// <summary>
        /// Returns null when the product has no master schedule. If several share the ProductId,
        /// which one comes back is not defined, because the query has no ordering.
        /// </summary>
        public CourtInvType GetInvTypeByProductId(int productId)
        {
            return GetAllInvTypes().FirstOrDefault(o => o.ProductId == productId);
        }

        /// <summary>
        /// The same pattern as the other write methods: reject null, call the repository, then
        /// publish. If the repository throws, no event is published.
        /// </summary>
        public void DeleteInvType(CourtInvType record)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            _invTypeRepository.Delete(record);
            _eventPublisher.EntityDeleted(record);
        }

        public void InsertInvType(CourtInvType record)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            _invTypeRepository.Insert(record);
            _eventPublisher.EntityInserted(record);
        }

        public void UpdateInvType(CourtInvType record)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            _invTypeRepository.Update(record);
            _eventPublisher.EntityUpdated(record);
        }

        public void DeleteInvTypeItem(CourtInvTypeItem record)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            _invTypeItemRepository.Delete(record);
            _eventPublisher.EntityDeleted(record);
        }

        public void InsertInvTypeItem(CourtInvTypeItem record)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            _invTypeItemRepository.Insert(record);
            _eventPublisher.EntityInserted(record);
        }

        public void UpdateInvTypeItem(CourtInvTypeItem record)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            _invTypeItemRepository.Update(record);
            _eventPublisher.EntityUpdated(record);
        }

        /// <summary>
        /// The unfiltered items table. Callers narrow it, for example by inventory.
        /// </summary>
        public IQueryable<CourtInvTypeItem> GetAllMasterSchedules()
        {
            return _invTypeItemRepository.Table;
        }

        /// <summary>
        /// Id 0 returns null without a repository call. Any other id, negative ones included, goes
        /// to GetById.
        /// </summary>
        public CourtInvTypeItem GetMasterScheduleById(int masterScheduleId)
        {
            if (masterScheduleId == 0)
                return null;

            return _invTypeItemRepository.GetById(masterScheduleId);
        }
    }
}
