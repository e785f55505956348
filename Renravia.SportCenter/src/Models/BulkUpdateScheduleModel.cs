/*
 * Holds the inputs of a bulk schedule edit for one product and facility: a start and an end, an
 * inventory-type item, a rate and an availability status, each labelled from a plugin resource
 * key. ProductId and SpcFacilityId have internal setters, so code outside this assembly can only
 * read them.
 */
using System;
using System.Web.Mvc;
using Renravia.SportCenter.Domain;
using SmartStore.Web.Framework;
using SmartStore.Web.Framework.Mvc;

namespace Renravia.SportCenter.Models
{
    public class BulkUpdateScheduleModel : ModelBase
    {
        public int ProductId { get; internal set; }
        public int SpcFacilityId { get; internal set; }

        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.BulkUpdateSchedule.Fields.Start")]
        public DateTime BulkStart { get; set; }
        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.BulkUpdateSchedule.Fields.End")]
        public DateTime BulkEnd { get; set; }
        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.BulkUpdateSchedule.Fields.Schedule")]
        public int BulkInvTypeItemId { get; set; }
        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.BulkUpdateSchedule.Fields.Price")]
        public decimal BulkSchRate { get; set; }
        [SmartResourceDisplayName("Plugins.Renravia.SportCenter.BulkUpdateSchedule.Fields.AvailStatus")]
        public AvailStatus BulkAvailStatus { get; set; }
    }
}
