/*
 * Keeps court schedules in step with the shop's cart and order lifecycle. Before a product joins
 * the cart, its slot is checked and warnings are raised. Once the cart item is stored, an
 * available slot is reserved for it with an expiry, and removing the item can free the slot again.
 * Order updates and payments both run UpdateCourtSchedule, which branches on order status to
 * attach, release or re-reserve slots and to write court transactions. Slots are found through
 * GetScheduleToBook from product, facility and attribute XML, placed orders lacking a number get
 * one, and order notifications gain a BCC list of reservation contacts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renravia.SportCenter.Domain;
using Renravia.SportCenter.Helpers;
using Renravia.SportCenter.Services;
using SmartStore.Core;
using SmartStore.Core.Domain.Common;
using SmartStore.Core.Domain.Customers;
using SmartStore.Core.Domain.Messages;
using SmartStore.Core.Domain.Orders;
using SmartStore.Core.Events;
using SmartStore.Services.Catalog;
using SmartStore.Services.Customers;
using SmartStore.Services.Directory;
using SmartStore.Services.Localization;
using SmartStore.Services.Orders;
using SmartStore.Services.Messages;
using SmartStore.Core.Data;
using System.Web.Mvc;
using SmartStore.Core.Domain.Payments;

namespace Renravia.SportCenter.Events
{
    /// <summary>
    /// Every handler returns early when the sport-center setting is disabled, except two: the
    /// message-token handler, which runs regardless, and the empty cart-update handler.
    /// </summary>
    public class SportOrderEvents :
        IConsumer<AddingShoppingCartEvent>,
        IConsumer<EntityInserted<ShoppingCartItem>>,
        IConsumer<EntityDeleted<ShoppingCartItem>>,
        IConsumer<EntityUpdated<ShoppingCartItem>>,
        IConsumer<OrderPaidEvent>,

        IConsumer<OrderUpdatedEvent>,

        IConsumer<OrderPlacedEvent>,
        IConsumer<MessageTokensAddedEvent<Token>>
    {
        private readonly ICourtScheduleService _courtScheduleService;
        private readonly ILocalizationService _localizationService;
        private readonly IProductAttributeParser _productAttributeParser;
        private readonly IProductAttributeService _productAttributeService;
        private readonly SportCenterSetting _sportCenterSetting;
        private readonly ISportFacilityService _sportFacilityService;
        private readonly ICourtTransactionService _courtTransactionService;
        private readonly IOrderService _orderService;
        private readonly IProductService _productService;
        private readonly IShoppingCartService _shoppingCartService;
        /// <summary>
        /// Used to write the cart item back directly after its expiry is set during reservation.
        /// </summary>
        private readonly IRepository<ShoppingCartItem> _repoShoppingCartItem;


        /// <summary>
        /// The court schedule service arrives under the parameter name availScheduleReservedService
        /// and is stored as _courtScheduleService.
        /// </summary>
        public SportOrderEvents(SportCenterSetting sportCenterSetting,
            IProductAttributeService productAttributeService,
            IProductAttributeParser productAttributeParser,
            ISportFacilityService sportFacilityService,
            ICourtScheduleService availScheduleReservedService,
            ICourtTransactionService courtTransactionService,
            IOrderService orderService,
            IProductService productService,
            IShoppingCartService shoppingCartService,
            IRepository<ShoppingCartItem> repoShoppingCartItem,
            ILocalizationService localizationService)
        {
            this._sportCenterSetting = sportCenterSetting;
            this._courtScheduleService = availScheduleReservedService;
            this._courtTransactionService = courtTransactionService;
            this._sportFacilityService = sportFacilityService;
            _productAttributeParser = productAttributeParser;
            _productAttributeService = productAttributeService;
            _localizationService = localizationService;
            _orderService = orderService;
            _productService = productService;
            _shoppingCartService = shoppingCartService;
            _repoShoppingCartItem = repoShoppingCartItem;
        }

        /// <summary>
        /// Reserves the court slot for a newly stored shopping-cart item; wishlist items and
        /// non-court products are ignored.
        /// </summary>
        public void HandleEvent(EntityInserted<ShoppingCartItem> eventMessage)
        {
            if (!_sportCenterSetting.Enabled)
            {
                return;
            }

            var item = eventMessage.Entity;

            if (item.ShoppingCartType == ShoppingCartType.ShoppingCart)
            {
                var facility = _sportFacilityService.GetFacilityByProductId(item.ProductId);

                if (facility != null && facility.FacilityType == FacilityType.Court)
                {
                    // The slot is matched on product, facility and the item's attribute XML, the
                    // same inputs the other handlers here pass when looking it up again.
                    var schedule = _courtScheduleService.GetScheduleToBook(_productService.GetProductById(item.ProductId),
                        facility,
                        item.AttributesXml);

                    // Only an Available slot is claimed; a Reserved or NotAvailable slot leaves
                    // both the schedule and the cart item as they are.
                    if (schedule.AvailStatus == AvailStatus.Available)
                    {
                        schedule.ShoppingCartItemId = item.Id;
                        schedule.AvailStatus = AvailStatus.Reserved;
                        // The expiry uses server local time. With IntervalBookingTimeInMinutes at
                        // 15 and a cart item stored at 10:00, the hold lasts until 10:15.
                        item.AutoCancelPendingExpired = DateTime.Now.AddMinutes(_sportCenterSetting.IntervalBookingTimeInMinutes);

                        //if 'true' then inventory not yet fix because expired. 
                        //This can happened due racing situation.
                        if (schedule.Id != 0)
                        {
                            // A non-zero Id means the slot row already exists and is updated. An
                            // Id of 0 means no row was stored yet, so the slot is inserted
                            // instead.
                            _courtScheduleService.UpdateSchedule(schedule, false);
                        }
                        else
                        {
                            _courtScheduleService.InsertSchedule(schedule, true);
                        }

                        eventMessage.Entity.AutoCancelPendingExpired = DateTime.Now.AddMinutes(_sportCenterSetting.IntervalBookingTimeInMinutes);
                        // The expiry is set on the same entity object and saved through the
                        // repository, so the new value is persisted for the stored item.
                        _repoShoppingCartItem.Update(eventMessage.Entity);
                    }
                }
            }
        }

        /// <summary>
        /// Releases the slot held by a shopping-cart item that is being removed.
        /// </summary>
        public void HandleEvent(EntityDeleted<ShoppingCartItem> eventMessage)
        {
            if (!_sportCenterSetting.Enabled)
            {
                return;
            }

            var item = eventMessage.Entity;

            if (item.ShoppingCartType == ShoppingCartType.ShoppingCart)
            {
                var facility = _sportFacilityService.GetFacilityByProductId(item.ProductId);
                // The current time comes from FacilityExtensions.DateTimeNow for this facility
                // rather than from server time.
                var dateNow = FacilityExtensions.DateTimeNow(facility);

                if (facility != null && facility.FacilityType == FacilityType.Court)
                {
                    //update the inventory if added to cart and deleted eg, after expired
                    var schedule = _courtScheduleService.GetScheduleToBook(_productService.GetProductById(item.ProductId),
                        facility,
                        item.AttributesXml);

                    // A null result means no slot matches, and nothing is released.
                    if (schedule != null)
                    {
                        // Only the cart item that holds the reservation can release it. Removing
                        // one cart item therefore never frees a slot tied to another cart item, or
                        // to an order item, whose ShoppingCartItemId has been cleared.
                        if (schedule.ShoppingCartItemId == item.Id)
                        {
                            //clear shoppingCartItem
                            schedule.ShoppingCartItemId = null;

                            // Slots that are still in the future become bookable again and past
                            // ones are closed. With a start of 18:00, deleting at 17:30 gives
                            // Available, while deleting at 18:05 gives NotAvailable.
                            if (schedule.StartProductVariantValue > dateNow)
                            {
                                schedule.AvailStatus = AvailStatus.Available;
                            }
                            else
                            {
                                schedule.AvailStatus = AvailStatus.NotAvailable;
                            }

                            _courtScheduleService.UpdateSchedule(schedule, false);
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Checks the chosen court slot before a product is added to the shopping cart and reports
        /// problems through the event's Warnings list.
        /// </summary>
        public void HandleEvent(AddingShoppingCartEvent eventMessage)
        {
            if (!_sportCenterSetting.Enabled)
            {
                return;
            }

            if (eventMessage.CartType == ShoppingCartType.ShoppingCart)
            {
                var facility = _sportFacilityService.GetFacilityByProductId(eventMessage.Product.Id);

                if (facility != null)
                {
                    if (facility.FacilityType == FacilityType.Court)
                    {
                        var schedule = _courtScheduleService.GetScheduleToBook(eventMessage.Product, facility,
                            eventMessage.AttributesXml);

                        // A null result means no slot matches the product and attributes, and it
                        // is reported as not available.
                        if (schedule != null)
                        {
                            // Available adds no warning. NotAvailable warns and returns. Reserved
                            // warns and falls through to the end of the method, which has the same
                            // effect because nothing follows.
                            switch (schedule.AvailStatus)
                            {
                                case AvailStatus.NotAvailable:
                                    eventMessage.Warnings.Add(_localizationService.GetResource("This schedule is not available"));
                                    return;
                                case AvailStatus.Reserved:
                                    eventMessage.Warnings.Add(_localizationService.GetResource("This schedule has been booked"));
                                    break;
                            }
                        }
                        else
                            eventMessage.Warnings.Add(_localizationService.GetResource("This schedule is not available"));
                    }
                }
            }
        }

        /// <summary>
        /// Cart item updates are not acted on.
        /// </summary>
        public void HandleEvent(EntityUpdated<ShoppingCartItem> eventMessage)
        {
        }

        /// <summary>
        /// Every order update goes through UpdateCourtSchedule, so the outcome depends on the
        /// order's status at that moment.
        /// </summary>
        public void HandleEvent(OrderUpdatedEvent eventMessage)
        {
            if (!_sportCenterSetting.Enabled)
            {
                return;
            }

            UpdateCourtSchedule(eventMessage.Order);
        }

        // Overload generate OrderNumber since it is not called when order has free charge
        private string GenOrderNumber(int length = 8)
        {
            // Draws 8-character numbers from 36 letters and digits, about 2.8 trillion
            // combinations, and retries until GetOrderByNumber finds no order with that number at
            // the time of the check.
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

            var result = string.Empty;

            do
            {
                result = OrderExtensions.Random(chars, length);

            } while (_orderService.GetOrderByNumber(result) != null);

            return result;
        }

        /// <summary>
        /// Applies an order's status to the court slots and transactions of its court items; any
        /// status other than Processing, Complete, Cancelled or Pending changes nothing.
        /// </summary>
        private void UpdateCourtSchedule(Order order)
        {
            if (!_sportCenterSetting.Enabled)
                return;

            // These payment states make a newly written transaction Complete in the Complete
            // branch; any other payment status gives PendingPayment.
            var arrPaymentStatus = new List<PaymentStatus>() { PaymentStatus.Paid, PaymentStatus.PartiallyRefunded, PaymentStatus.Refunded };
            // Only a placeholder: every branch overwrites schedule for each item before reading
            // it.
            var schedule = new CourtSchedule();

            CourtTransaction trax = null;

            SportFacility facility = null;

            switch (order.OrderStatus)
            {
                //create the court inventory, update the status, update court transactions
                //set 2: because the OrderExecutingTask is running slightly earlier, at time Completed
                case OrderStatus.Processing:
                    // Links each court slot to its order item and writes a Complete transaction if
                    // none exists. The slot's availability status is left as GetScheduleToBook
                    // returned it.
                    foreach (OrderItem item in order.OrderItems)
                    {
                        facility = _sportFacilityService.GetFacilityByProductId(item.ProductId);

                        if (facility != null && facility.FacilityType == FacilityType.Court)
                        {
                            schedule = _courtScheduleService.GetScheduleToBook(item.Product,
                                facility,
                                item.AttributesXml);

                            // When no slot matches, the item gets neither a schedule change nor a
                            // transaction.
                            if (schedule != null)
                            {
                                //court schedule added at checkout, so ID > 0
                                if (schedule.Id == 0)
                                {
                                    // For a slot with no stored row, ownership moves straight to
                                    // the order item before the insert.
                                    schedule.ShoppingCartItemId = null;
                                    schedule.OrderItemId = item.Id;

                                    _courtScheduleService.InsertSchedule(schedule, true);
                                }
                                else
                                {
                                    //from schedule taken from shoppingCart
                                    schedule.ShoppingCartItemId = null;
                                    schedule.OrderItemId = item.Id;

                                    _courtScheduleService.UpdateSchedule(schedule, false);
                                }

                                // The last argument is false here and true in the Complete branch;
                                // a transaction is only created when this lookup returns null.
                                trax = _courtTransactionService.GetCourtTransaction(order, item, schedule, false);

                                if (trax == null)
                                {
                                    // Company_Id must have a value, because .Value on a null
                                    // Company_Id throws InvalidOperationException. The UTC fields
                                    // take the schedule's start and end values unchanged.
                                    trax = new CourtTransaction()
                                    {
                                        CompanyId = item.Product.Company_Id.Value,
                                        ProductId = schedule.ProductId,
                                        DayProductVariantId = schedule.DayProductVariantId,
                                        DayProductVariantValue = schedule.DayProductVariantValue,
                                        StartProductVariantId = schedule.StartProductVariantId,
                                        StartProductVariantValueUTC = schedule.StartProductVariantValue,
                                        EndProductVariantId = schedule.EndProductVariantId,
                                        EndProductVariantValueUTC = schedule.EndProductVariantValue,
                                        OrderId = order.Id,
                                        OrderItemId = item.Id,
                                        TransactionStatus = CourtTransactionStatus.Complete
                                    };

                                    _courtTransactionService.InsertCourtTransaction(trax);
                                }
                            }
                        }
                    }
                    break;
                //set the inventory active
                case OrderStatus.Complete:
                    // Releases each stored slot from the order and re-opens or closes it by
                    // facility time, then writes a transaction if the lookup finds none.
                    foreach (OrderItem item in order.OrderItems)
                    {
                        facility = _sportFacilityService.GetFacilityByProductId(item.ProductId);
                        var dateNow = FacilityExtensions.DateTimeNow(facility);

                        if (facility != null && facility.FacilityType == FacilityType.Court)
                        {
                            schedule = _courtScheduleService.GetScheduleToBook(item.Product,
                                facility,
                                item.AttributesXml);

                            if (schedule != null)
                            {
                                // Only a slot with a stored row is changed. An unsaved slot with
                                // Id 0 is skipped here but is still used below to build the
                                // transaction.
                                if (schedule != null && schedule.Id != 0)
                                {
                                    // Same rule as on cart deletion: a start later than the
                                    // facility's current time gives Available, otherwise
                                    // NotAvailable.
                                    if (schedule.StartProductVariantValue > dateNow)
                                    {
                                        schedule.AvailStatus = AvailStatus.Available;
                                    }
                                    else
                                    {
                                        schedule.AvailStatus = AvailStatus.NotAvailable;
                                    }

                                    schedule.OrderItemId = null;
                                    schedule.ShoppingCartItemId = null;
                                    _courtScheduleService.UpdateSchedule(schedule, false);
                                }

                                //4/12/2015: Ticket #2185: Order placed, Blocked Court Schedule: reserved and cart cleared
                                //once payment PAID, the array is inserted, reserved cleared
                                //but once before paid, reserved cleared but the array not yet inserted.
                                //the code below will be reached
                                trax = _courtTransactionService.GetCourtTransaction(order, item, schedule, true);

                                if (trax == null)
                                {
                                    // The status depends on payment. An order completed while
                                    // PaymentStatus is Paid, PartiallyRefunded or Refunded gets
                                    // Complete, while one whose payment is still Pending gets
                                    // PendingPayment.
                                    trax = new CourtTransaction()
                                               {
                                                   CompanyId = item.Product.Company_Id.Value,
                                                   ProductId = schedule.ProductId,
                                                   DayProductVariantId = schedule.DayProductVariantId,
                                                   DayProductVariantValue = schedule.DayProductVariantValue,
                                                   StartProductVariantId = schedule.StartProductVariantId,
                                                   StartProductVariantValueUTC = schedule.StartProductVariantValue,
                                                   EndProductVariantId = schedule.EndProductVariantId,
                                                   EndProductVariantValueUTC = schedule.EndProductVariantValue,
                                                   OrderId = order.Id,
                                                   OrderItemId = item.Id,
                                                   TransactionStatus =
                                                       (arrPaymentStatus.Contains(order.PaymentStatus) ? CourtTransactionStatus.Complete : CourtTransactionStatus.PendingPayment)
                                               };

                                    _courtTransactionService.InsertCourtTransaction(trax);
                                }
                            }
                        }
                    }
                    break;
                //remove this inventory
                case OrderStatus.Cancelled:
                    // Frees the stored slots of a cancelled order the same way as the Complete
                    // branch, but writes or changes no transaction.
                    foreach (OrderItem item in order.OrderItems)
                    {
                        facility = _sportFacilityService.GetFacilityByProductId(item.ProductId);
                        var dateNow = FacilityExtensions.DateTimeNow(facility);

                        if (facility != null && facility.FacilityType == FacilityType.Court)
                        {
                            schedule = _courtScheduleService.GetScheduleToBook(item.Product,
                                facility,
                                item.AttributesXml);

                            if (schedule != null && schedule.Id != 0)
                            {
                                if (schedule.StartProductVariantValue > dateNow)
                                {
                                    schedule.AvailStatus = AvailStatus.Available;
                                }
                                else
                                {
                                    schedule.AvailStatus = AvailStatus.NotAvailable;
                                }

                                schedule.OrderItemId = null;
                                schedule.ShoppingCartItemId = null;
                                _courtScheduleService.UpdateSchedule(schedule, false);
                            }

                        }
                    }
                    break;

                // CancelOpenOrderTask
                case OrderStatus.Pending:
                    //landing from OrderOpen, reserved until finish.
                    foreach (OrderItem item in order.OrderItems)
                    {
                        // Puts each stored slot back to Reserved under its order item.
                        facility = _sportFacilityService.GetFacilityByProductId(item.ProductId);

                        if (facility != null && facility.FacilityType == FacilityType.Court)
                        {
                            schedule = _courtScheduleService.GetScheduleToBook(item.Product, facility,
                                item.AttributesXml);

                            // Unlike the Processing branch, this one neither inserts missing slots
                            // nor writes transactions.
                            if (schedule != null && schedule.Id != 0)
                            {
                                schedule.ShoppingCartItemId = null;
                                schedule.OrderItemId = item.Id;
                                schedule.AvailStatus = AvailStatus.Reserved;

                                _courtScheduleService.UpdateSchedule(schedule, false);
                            }
                        }
                    }
                    break;
            }
        }

        // only handled this to give an OrderNumber, in case the payment = shelve
        public void HandleEvent(OrderPlacedEvent eventMessage)
        {
            if (!_sportCenterSetting.Enabled)
            {
                return;
            }

            //this needed, to overcome the challenge: unlike payment non-shelve, the IOrderProcessingService.PlaceOrder is not
            //called, which incidentally give an OrderNumber. Therfore, processor.NewOrder returned without given an OrderNumber
            if (String.IsNullOrWhiteSpace(eventMessage.Order.OrderNumber))
            {
                // Only a blank or whitespace number is replaced. The number is set on the event's
                // order object, and this handler does not save the order itself.
                eventMessage.Order.OrderNumber = GenOrderNumber();
            }

        }

        public void HandleEvent(OrderPaidEvent eventMessage)
        {
            if (!_sportCenterSetting.Enabled)
            {
                return;
            }

            // Payment runs the same status-driven update as an order change. What happens is
            // chosen by OrderStatus, not PaymentStatus, which only affects the transaction status
            // in the Complete branch.
            UpdateCourtSchedule(eventMessage.Order);
        }

        /// <summary>
        /// Adds reservation contacts as BCC recipients to the three store-owner order notifications
        /// named below. Other messages are left alone, and the sport-center Enabled setting is not
        /// consulted.
        /// </summary>
        public void HandleEvent(MessageTokensAddedEvent<Token> eventMessage)
        {
            Token token = null;

            if (eventMessage.Message.Name == "OrderPlaced.StoreOwnerNotification" ||
                eventMessage.Message.Name == "OrderCancelled.StoreOwnerNotification" ||
                eventMessage.Message.Name == "OrderCompleted.StoreOwnerNotification")
            {
                // Assumes the message carries an Order.ID token whose value parses as an integer;
                // a missing token or a non-numeric value makes the next line throw.
                token = eventMessage.Tokens.FirstOrDefault(o => o.Key == "Order.ID");

                // Collects the distinct, non-null companies behind the order's products, so a
                // company selling several items in the order is visited once.
                var results = _orderService.GetOrderById(Int32.Parse(token.Value)).OrderItems.Select(o => o.Product.Company).Where(o => o != null).Distinct();

                // The BCC list is replaced, not appended to, using active, non-deleted customers
                // whose company contact type is ContactReservation.
                eventMessage.Message.BccEmailAddresses = ConstructBCC(results.Select(o =>
                {
                    List<CompanyMember> lists = new List<CompanyMember>();

                    foreach (var contact in o.CompanyMembers)
                    {
                        if (contact.ContactType == CompanyContactType.ContactReservation &&
                            contact.Customer.Active && !contact.Customer.Deleted)
                        {
                            lists.Add(contact);
                        }
                    }
                    return lists;
                }));
            }
        }

        /// <summary>
        /// Flattens the per-company contact lists into one comma-separated string of customer
        /// emails with duplicates removed. An address listed under two companies appears once, and
        /// no contacts give an empty string.
        /// </summary>
        private string ConstructBCC(IEnumerable<List<CompanyMember>> companyContactReservations)
        {
            List<string> emails = new List<string>();

            foreach (var item in companyContactReservations)
            {
                foreach (var companyMemberContact in item)
                {
                    emails.Add(companyMemberContact.Customer.Email);
                }
            }

            return string.Join(",", emails.Distinct().ToArray());
        }
    }
}
