using System;
using System.Linq;
using System.Web.Mvc;
using Renravia.SportCenter.Domain;
using Renravia.SportCenter.Helpers;
using Renravia.SportCenter.Models;
using Renravia.SportCenter.Services;
using SmartStore.Core.Data;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Events;
using SmartStore.Web.Framework.Events;
using SmartStore.Web.Framework.Mvc;

namespace Renravia.SportCenter.Tests
{
    /// <summary>
    /// Court data made by the plug-in itself: the sample sport center's SPC Option saved twice (its court gets a
    /// facility and default hourly master schedules, 00:00 to 23:59), then the court's slots and rates of tomorrow
    /// and the day after saved by a bulk update.
    /// </summary>
    public abstract class CourtTestBase : EngineTestBase
    {
        protected CourtTestBase()
        {
            var products = Resolve<IRepository<Product>>().Table.ToList();
            Group = products.Single(o => o.Sku == "Cydatra-Futsal-Group");
            Court = products.Single(o => o.Sku == "Cydatra-Futsal-Field-A");

            var model = new SportFacilityModel
            {
                ProductId = Group.Id,
                FacilityTypeId = (int)FacilityType.SportCenterBuilding,
                CourtTypeId = (int)CourtType.Futsal,
                Operation_Start = TimeSpan.Zero,
                Operation_End = new TimeSpan(23, 59, 0)
            };
            SaveFacilityOption(Group, model);
            model.Id = Resolve<ISportFacilityService>().GetFacilityByProductId(Group.Id).Id;
            SaveFacilityOption(Group, model);

            Facility = Resolve<ISportFacilityService>().GetFacilityByProductId(Court.Id);
            Tomorrow = Facility.DateTimeNow().Date.AddDays(1);
            Resolve<ICourtScheduleService>().BulkUpdate(Court, Facility, Tomorrow, Tomorrow.AddDays(1), null, 120000M, AvailStatus.Available);
        }

        protected Product Group { get; private set; }
        protected Product Court { get; private set; }
        protected SportFacility Facility { get; private set; }
        protected DateTime Tomorrow { get; private set; }

        protected void SaveFacilityOption(Product product, SportFacilityModel model)
        {
            var bound = new EditModel { Id = product.Id };
            bound.CustomProperties["SCPFACILITY"] = model;
            Resolve<IEventPublisher>().Publish(new ModelBoundEvent(bound, product, new FormCollection()));
        }

        protected CourtSchedule Slot(DateTime start)
        {
            return Resolve<ICourtScheduleService>().GetAllSchedules().Single(o => o.ProductId == Court.Id && o.StartProductVariantValue == start);
        }

        protected class EditModel : TabbableModel
        {
        }
    }
}
