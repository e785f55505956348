/*
 * Defines one time slot of a court inventory type. It holds a start and end time of day, an
 * optional price, a sort position and an availability state, along with the schedules and rates
 * attached to that slot.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Renravia.SportCenter.Domain;
using SmartStore.Core;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Utilities;

namespace Renravia.SportCenter.Domain
{
    [DataContract]
    public class CourtInvTypeItem : BaseEntity
    {
        private ICollection<CourtSchedule> _schedules;
        private ICollection<CourtSchedulePrice> _rates;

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
        /// Stored as the integer AvailStatusId. The cast accepts any int, so an unknown stored
        /// number gives an undefined enum value rather than an error.
        /// </summary>
        [DataMember]
        public AvailStatus AvailStatus
        {
            get
            {
                return (AvailStatus)AvailStatusId;
            }
            set
            {
                AvailStatusId = (int)value;
            }
        }

        [DataMember]
        public int AvailStatusId { get; set; }

        //the foreign key
        public virtual CourtInvType CourtInventory { get; set; }

        /// <summary>
        /// Both collections are created empty on first read, so callers can add to them without
        /// checking for null.
        /// </summary>
        public virtual ICollection<CourtSchedule> Schedules
        {
            get { return _schedules ?? (_schedules = new HashSet<CourtSchedule>()); }
            protected set { _schedules = value; }
        }

        public virtual ICollection<CourtSchedulePrice> Rates
        {
            get { return _rates ?? (_rates = new HashSet<CourtSchedulePrice>()); }
            protected set { _rates = value; }
        }

    }
}
