/*
 * CourtInvType defines a product's inventory as a set of CourtInvTypeItem time slots. Each slot
 * has a start and end time of day, an optional price, an ordering index and an availability
 * status. Both classes derive from BaseEntity. Their virtual collections are created lazily as
 * HashSets, so reading them never yields null, and the protected setters let a loaded collection
 * be assigned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SmartStore.Core;

namespace Renravia.SportCenter.Domain
{
    [DataContract]
    public class CourtInvType:BaseEntity
    {
        [DataMember]
        public int StoreId { get; set; }

        [DataMember]
        public int? CustomerRoleId { get; set; }

        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public int ProductId { get; set; }

        private ICollection<CourtInvTypeItem> _invItems;

        /// <summary>
        /// On first access with nothing assigned, the getter stores and returns a new empty set.
        /// </summary>
        public virtual ICollection<CourtInvTypeItem> Items
        {
            get { return _invItems ?? (_invItems = new HashSet<CourtInvTypeItem>()); }
            protected set { _invItems = value; }
        }
    }

    [DataContract]
    public class CourtInvTypeItem : BaseEntity
    {
        [DataMember]
        public int CourtInventory_Id { get; set; }

        [DataMember]
        public TimeSpan Start { get; set; }

        [DataMember]
        public TimeSpan End { get; set; }
        
        [DataMember]
        public decimal? Price { get; set; }
        
        [DataMember]
        public int OrderIndex { get; set; }
        
        /// <summary>
        /// This is a cast view over AvailStatusId: setting Reserved stores 2. Any stored integer
        /// casts back to the enum, even one with no named member.
        /// </summary>
        [DataMember]
        public AvailStatus AvailStatus { get { return (AvailStatus)AvailStatusId; } set { AvailStatusId = (int)value; } }
        
        [DataMember]
        public int AvailStatusId { get; set; }

        /// <summary>
        /// This is a back reference to the owning inventory type; CourtInventory_Id holds its key.
        /// </summary>
        public virtual CourtInvType CourtInventory { get; set; }

        private ICollection<CourtSchedule> _schedules;

        /// <summary>
        /// Schedules and Rates below use the same lazy-creation pattern as Items.
        /// </summary>
        public virtual ICollection<CourtSchedule> Schedules
        {
            get { return _schedules ?? (_schedules = new HashSet<CourtSchedule>()); }
            protected set { _schedules = value; }
        }

        private ICollection<CourtSchedulePrice> _rates;
        public virtual ICollection<CourtSchedulePrice> Rates
        {
            get { return _rates ?? (_rates = new HashSet<CourtSchedulePrice>()); }
            protected set { _rates = value; }
        }
    }
}
