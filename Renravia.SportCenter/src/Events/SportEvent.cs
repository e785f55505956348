/*
 * Subscribes to two web-framework events: a tab strip being built and a model being bound. The
 * sport-center, order, customer, store, setting and localization services are injected through the
 * constructor and kept in read-only fields.
 */
using System.Web.Mvc;
using SmartStore.Core;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Plugins;
using SmartStore.Core.Domain.Orders;
using SmartStore.Web.Framework;
using SmartStore.Web.Framework.Mvc;
using SmartStore.Services.Orders;
using Renravia.SportCenter.Services;
using SmartStore.Services.Configuration;
using SmartStore.Services.Localization;
using SmartStore.Web.Framework.UI;
using Renravia.SportCenter.Domain;
using SmartStore.Services.Customers;
using SmartStore.Core.Domain.Customers;
using SmartStore.Web.Framework.Events;
using SmartStore.Core.Events;
using SmartStore.Core.Domain.Payments;

namespace Renravia.SportCenter.Events
{
    public class SportEvent :
        IConsumer<TabStripCreated>,
        IConsumer<ModelBoundEvent>
    {
        private readonly SportCenterSetting _spcSettings;
        private readonly IPluginFinder _pluginFinder;
        private readonly IOrderService _orderService;
        private readonly IStoreContext _storeContext;
        private readonly ISettingService _settingService;
        private readonly ICourtScheduleService _courtScheduleService;
        private readonly ILocalizationService _localizeService;
        private readonly ISportFacilityService _sportFacilityService;
        private readonly ICustomerService _customerService;

        /// <summary>
        /// Every dependency arrives through this constructor and none is created or looked up
        /// later, so the handlers rely only on these fields.
        /// </summary>
        public SportEvent(SportCenterSetting spcSettings,
            IPluginFinder pluginFinder,
            IOrderService orderService,
            IStoreContext storeContext,
            ICustomerService customerService,
            ICourtScheduleService courtScheduleService,
            ISportFacilityService sportFacilityService,
            ILocalizationService localizeService,
            ISettingService settingService)
        {
            _spcSettings = spcSettings;
            _pluginFinder = pluginFinder;
            _orderService = orderService;
            _storeContext = storeContext;
            _courtScheduleService = courtScheduleService;
            _settingService = settingService;
            _localizeService = localizeService;
            _sportFacilityService = sportFacilityService;
            _customerService = customerService;
        }


        /// <summary>
        /// Reacts only to the tab strip named customer-edit; every other tab strip passes through
        /// without any action.
        /// </summary>
        public void HandleEvent(TabStripCreated eventMessage)
        {

            if (eventMessage.TabStripName == "customer-edit")
            {
                // The explicit cast assumes the event's model is a TabbableModel and throws
                // InvalidCastException otherwise; its Id is read as the customer id.
                var model = (TabbableModel)eventMessage.Model;
                int customerId = model.Id;
            }
        }

        /// <summary>
        /// Takes no action, so bound models pass through this handler unchanged.
        /// </summary>
        public void HandleEvent(ModelBoundEvent eventMessage)
        {
        }
    }
}
