/*
 * Describes a court inventory type that belongs to a store, a company and a product, may be
 * limited to one customer role, and holds its time-slot items in a collection created on first
 * access.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Utilities;
using SmartStore.Core;
using Renravia.SportCenter.Models;

namespace Renravia.SportCenter.Domain
{
    [DataContract]
    public class CourtInvType : BaseEntity
    {
        private ICollection<CourtInvTypeItem> _invItems;

        [DataMember]
        public int StoreId { get; set; }

        [DataMember]
        public int? CustomerRoleId { get; set; }

        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public int ProductId { get; set; }

        /// <summary>
        /// Never returns null, because the getter creates an empty HashSet the first time it is
        /// read.
        /// </summary>
        public virtual ICollection<CourtInvTypeItem> Items
        {
            get { return _invItems ?? (_invItems = new HashSet<CourtInvTypeItem>()); }
            protected set { _invItems = value; }
        }
    }
}
