/*
 * Manages three recurring scheduled tasks and carries out the cart cleanup that one of them
 * drives. For each task type, an Init method registers the task only if none with that type string
 * exists, an Update method toggles it and can swap its cron schedule, and a Delete method removes
 * it. All three look the task up by the type string from SportCenterTaskSet, so that string is the
 * shared key. ShoppingCartItemsTimeout scans every customer's cart and drops court bookings whose
 * slot can no longer be booked or whose pending hold has expired.
 */
using System;
using System.Linq;
using Renravia.SportCenter.Domain;
using SmartStore;
using SmartStore.Core;
using SmartStore.Core.Data;
using SmartStore.Core.Domain.Orders;
using SmartStore.Core.Domain.Tasks;
using SmartStore.Services.Catalog;
using SmartStore.Services.Customers;
using SmartStore.Services.Orders;
using SmartStore.Services.Tasks;

namespace Renravia.SportCenter.Services
{
    public class SportCenterService : ISportCenterService
    {
        private readonly ICourtScheduleService _courtScheduleService;
		private readonly IProductAttributeFormatter _productAttributeFormatter;
		private readonly SportCenterSetting _sportCenterSetting;
        /// <summary>
        /// Read directly so the timeout pass covers cart items of all customers, not just one
        /// customer's cart.
        /// </summary>
        private readonly IRepository<ShoppingCartItem> _shoppingCartItemRepo;
		private readonly ICustomerService _customerService;
        private readonly IOrderService _orderService;
		private readonly IOrderProcessingService _orderProcessingService;
		private readonly IScheduleTaskService _scheduleTaskService;
        private readonly IShoppingCartService _shoppingCartService;
        private readonly ISportFacilityService _spcFacilityService;
        private readonly SmartStore.Services.ICommonServices _services;

		public SportCenterService(
			IOrderService orderService, 
			IOrderProcessingService orderProcessingService,
			IScheduleTaskService scheduleTaskService,
            IShoppingCartService shoppingCartService, 
            ICourtScheduleService courtScheduleService,
			ICustomerService customerService,
			ISportFacilityService spcFacilityService,
			IProductAttributeFormatter productAttributeFormatter,
			SportCenterSetting sportCenterSetting,
			IRepository<ShoppingCartItem> shoppingCartItemRepo,
			SmartStore.Services.ICommonServices services
        )
        {
            this._orderService = orderService;
			this._orderProcessingService = orderProcessingService;
			this._scheduleTaskService = scheduleTaskService;
			this._services = services;
			this._sportCenterSetting = sportCenterSetting;
            this._shoppingCartService = shoppingCartService;
			this._courtScheduleService = courtScheduleService;
			this._productAttributeFormatter = productAttributeFormatter;
			this._customerService = customerService;
			this._spcFacilityService = spcFacilityService;
			this._shoppingCartItemRepo = shoppingCartItemRepo;
        }

		public void SendCompanyTraxInvoiceReportTaskDelete()
		{
			// A missing task is not an error, so calling delete twice does nothing the second
			// time.
			var scheduleTask = _scheduleTaskService.GetTaskByType(SportCenterTaskSet.SendCompanyTraxInvoiceReportTaskType);
			if (scheduleTask != null)
				_scheduleTaskService.DeleteTask(scheduleTask);
		}

		public void SendCompanyTraxInvoiceReportTaskInit()
		{
			// The existence check keeps repeated calls from inserting a second task with the same
			// type.
			if (_scheduleTaskService.GetTaskByType(SportCenterTaskSet.SendCompanyTraxInvoiceReportTaskType) == null)
			{
				// In five-field cron syntax "0 1 14 * *" runs at 01:00 on the 14th of each month;
				// StopOnError false keeps the task scheduled after a failed run.
				_scheduleTaskService.InsertTask(new ScheduleTask
				{
					Name = "{0} Send Company Transaction Invoice".FormatWith(SportCenterTaskSet.SystemName),
					CronExpression = "0 1 14 * *",
					Type = SportCenterTaskSet.SendCompanyTraxInvoiceReportTaskType,
					Enabled = true,
					StopOnError = false
				});
			}
		}

		public void SendCompanyTraxInvoiceReportTaskUpdate(bool enabled, string cronExpression = null)
		{
			var scheduleTask = _scheduleTaskService.GetTaskByType(SportCenterTaskSet.SendCompanyTraxInvoiceReportTaskType);
			// If the task was never initialized, the call changes nothing rather than creating it.
			if (scheduleTask != null)
			{
				scheduleTask.Enabled = enabled;
				// Only a non-empty expression replaces the schedule, so a call such as
				// Update(false) disables the task and keeps its current cron.
				if(cronExpression.HasValue())
					scheduleTask.CronExpression = cronExpression;
				_scheduleTaskService.UpdateTask(scheduleTask);
			}
		}

		public void ShoppingCartItemsTimeout()
		{
			// ToList loads the whole set first so deleting items inside the loop does not run
			// against an open query; items of other cart types such as wishlists are left alone.
			var cartitems = _shoppingCartItemRepo.Where(o => o.ShoppingCartType == ShoppingCartType.ShoppingCart).ToList();

            foreach (var cartitem in cartitems)
            {
                var facility = _spcFacilityService.GetFacilityByProductId(cartitem.ProductId);
                // A product with no facility gives null here, and null != Court, so such items are
                // skipped along with non-court facilities.
                if (facility?.FacilityType != FacilityType.Court)
                    continue;
                // Looks up the court schedule matching the item's product, facility and selected
                // attributes.
                CourtSchedule schedule = _courtScheduleService.GetScheduleToBook(cartitem.Product, facility, cartitem.AttributesXml);

				// An item is removed when its slot can't be found, is marked NotAvailable, or
				// carries an auto-cancel deadline already passed in local server time; a null
				// deadline never expires. Example: with a deadline of 10:05, a pass at 10:06
				// removes the item even if the slot is still available.
				if (schedule == null || schedule.AvailStatus == AvailStatus.NotAvailable || (cartitem.AutoCancelPendingExpired != null && cartitem.AutoCancelPendingExpired < DateTime.Now) )
					_shoppingCartService.DeleteShoppingCartItem(cartitem.Id, true, false, true);
            }
		}

		public void ShoppingCartItemsTimeoutTaskDelete()
		{
			var scheduleTask = _scheduleTaskService.GetTaskByType(SportCenterTaskSet.ShoppingCartItemsTimeoutTaskType);
			if (scheduleTask != null)
				_scheduleTaskService.DeleteTask(scheduleTask);
		}

		public void ShoppingCartItemsTimeoutTaskInit()
		{
			if (_scheduleTaskService.GetTaskByType(SportCenterTaskSet.ShoppingCartItemsTimeoutTaskType) == null)
			{
				// "* * * * *" fires every minute, so a stale hold is removed within about a minute
				// of its deadline.
				_scheduleTaskService.InsertTask(new ScheduleTask
				{
					Name = "{0} Shopping Cart Items Timeout".FormatWith(SportCenterTaskSet.SystemName),
					CronExpression = "* * * * *",
					Type = SportCenterTaskSet.ShoppingCartItemsTimeoutTaskType,
					Enabled = true,
					StopOnError = false
				});
			}
		}

		public void ShoppingCartItemsTimeoutTaskUpdate(bool enabled, string cronExpression = null)
		{
			var scheduleTask = _scheduleTaskService.GetTaskByType(SportCenterTaskSet.ShoppingCartItemsTimeoutTaskType);
			if (scheduleTask != null)
			{
				scheduleTask.Enabled = enabled;
				if(cronExpression.HasValue())
					scheduleTask.CronExpression = cronExpression;
				_scheduleTaskService.UpdateTask(scheduleTask);
			}
		}

		public void VerifyContractPeriodTaskDelete()
		{
			var scheduleTask = _scheduleTaskService.GetTaskByType(SportCenterTaskSet.VerifyContractPeriodTaskType);
			if (scheduleTask != null)
				_scheduleTaskService.DeleteTask(scheduleTask);
		}

		public void VerifyContractPeriodTaskInit()
		{
			if (_scheduleTaskService.GetTaskByType(SportCenterTaskSet.VerifyContractPeriodTaskType) == null)
			{
				// "0 0 * * *" runs once a day at midnight.
				_scheduleTaskService.InsertTask(new ScheduleTask
				{
					Name = "{0} Verify Company Contract".FormatWith(SportCenterTaskSet.SystemName),
					CronExpression = "0 0 * * *",
					Type = SportCenterTaskSet.VerifyContractPeriodTaskType,
					Enabled = true,
					StopOnError = false
				});
			}
		}

		public void VerifyContractPeriodTaskUpdate(bool enabled, string cronExpression = null)
		{
			var scheduleTask = _scheduleTaskService.GetTaskByType(SportCenterTaskSet.VerifyContractPeriodTaskType);
			if (scheduleTask != null)
			{
				scheduleTask.Enabled = enabled;
				if(cronExpression.HasValue())
					scheduleTask.CronExpression = cronExpression;
				_scheduleTaskService.UpdateTask(scheduleTask);
			}
		}

    }
}
