/*
 * Drives the plug-in's event handlers on a court whose slots for tomorrow are all Available at
 * 120000. It covers adding items to and removing them from the cart, the cart timeout task, and
 * the order placed, updated and paid events. It also covers the tokens of notification mail and
 * the attribute and view events used by cart lines and product pages. Slot state is fetched again
 * through Slot after each step, so assertions see what the handlers stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renravia.SportCenter.Domain;
using Renravia.SportCenter.Helpers;
using Renravia.SportCenter.Services;
using SmartStore.Core;
using SmartStore.Core.Data;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Customers;
using SmartStore.Core.Domain.Messages;
using SmartStore.Core.Domain.Orders;
using SmartStore.Core.Domain.Payments;
using SmartStore.Core.Events;
using SmartStore.Services.Catalog;
using SmartStore.Services.Customers;
using SmartStore.Services.Messages;
using SmartStore.Services.Orders;
using SmartStore.Services.Tasks;
using SmartStore.Web.Framework.Events;
using Xunit;

namespace Renravia.SportCenter.Tests
{
    public class OrderEventTests : CourtTestBase
    {
        /// <summary>
        /// Adds one court hour of tomorrow to the cart by reusing the attribute XML of the
        /// combination linked to that hour's slot, so the cart item names exactly that slot.
        /// </summary>
        private AddToCartContext AddToCart(int hour)
        {
            var slot = Slot(Tomorrow.AddHours(hour));
            // Single() here requires the slot's inventory item to have exactly one rate for
            // tomorrow; the rate itself is not used afterwards.
            var rate = Resolve<ICourtScheduleService>().GetAllScheduleRates().Single(o => o.InvTypeItem_Id == slot.InvTypeItem_Id && o.DayProductVariantValue == Tomorrow);
            var combination = Resolve<IProductAttributeService>().GetProductVariantAttributeCombinationById(slot.ProductVariantCombinationId.Value);
            var ctx = new AddToCartContext { Product = Court, AttributesXml = combination.AttributesXml, CartType = ShoppingCartType.ShoppingCart, Quantity = 1 };
            Resolve<IShoppingCartService>().AddToCart(ctx);
            return ctx;
        }

        private ShoppingCartItem AddTowelToCart()
        {
            // A plain product with no facility behind it, used as a cart or order line that the
            // plug-in handlers must leave alone.
            var towel = new Product { Name = "Towel" };
            Resolve<IProductService>().InsertProduct(towel);
            var ctx = new AddToCartContext { Product = towel, CartType = ShoppingCartType.ShoppingCart, Quantity = 1 };
            Resolve<IShoppingCartService>().AddToCart(ctx);
            return ctx.Item;
        }

        private void Publish<T>(T message) => Resolve<IEventPublisher>().Publish(message);

        [Fact]
        public void Removing_a_cart_item_frees_its_slot()
        {
            var item = AddToCart(12).Item;
            // Adding the item to the cart reserves the slot; deleting the item must set the slot
            // back to Available and clear its link to the cart item.
            Assert.Equal(AvailStatus.Reserved, Slot(Tomorrow.AddHours(12)).AvailStatus);

            Resolve<IShoppingCartService>().DeleteShoppingCartItem(item.Id);

            var slot = Slot(Tomorrow.AddHours(12));
            Assert.Equal(AvailStatus.Available, slot.AvailStatus);
            Assert.Null(slot.ShoppingCartItemId);
        }

        [Fact]
        public void Cart_timeout_task_removes_expired_item_and_frees_its_slot()
        {
            // With a 30-minute booking interval, a court item added now expires between 29 and 30
            // minutes from now; the lower bound allows for time passing while the test runs.
            Resolve<SportCenterSetting>().IntervalBookingTimeInMinutes = 30;
            var towel = AddTowelToCart();
            var ctx = AddToCart(13);
            var slot = Slot(Tomorrow.AddHours(13));

            Assert.Empty(ctx.Warnings);
            Assert.InRange(ctx.Item.AutoCancelPendingExpired.Value, DateTime.Now.AddMinutes(29), DateTime.Now.AddMinutes(30));
            Assert.Equal(AvailStatus.Reserved, slot.AvailStatus);
            Assert.Equal(ctx.Item.Id, slot.ShoppingCartItemId);

            var tasks = Resolve<IScheduleTaskService>();
            // A run before expiry must keep the item. After its expiry is moved one minute into
            // the past, a second run must remove only the court item, keep the towel line and free
            // the slot.
            tasks.RunTask(tasks.GetTaskByType(SportCenterTaskSet.ShoppingCartItemsTimeoutTaskType));
            Assert.Contains(Resolve<IRepository<ShoppingCartItem>>().Table, o => o.Id == ctx.Item.Id);

            ctx.Item.AutoCancelPendingExpired = DateTime.Now.AddMinutes(-1);
            tasks.RunTask(tasks.GetTaskByType(SportCenterTaskSet.ShoppingCartItemsTimeoutTaskType));

            Assert.Equal(new[] { towel }, Resolve<IRepository<ShoppingCartItem>>().Table);
            Assert.Equal(AvailStatus.Available, slot.AvailStatus);
            Assert.Null(slot.ShoppingCartItemId);
        }

        [Fact]
        public void Order_moves_its_slot_and_records_its_court_transaction_once()
        {
            var item = AddToCart(14).Item;
            var order = new Order { CustomerId = item.CustomerId };
            order.OrderItems.Add(new OrderItem { ProductId = Court.Id, AttributesXml = item.AttributesXml, Quantity = 1 });
            Resolve<IOrderService>().InsertOrder(order);
            var orderItem = order.OrderItems.Single();
            Func<CourtSchedule> slot = () => Slot(Tomorrow.AddHours(14));
            var transactions = Resolve<ICourtTransactionService>();

            Publish(new OrderPlacedEvent(order));
            // After the placed event, the order number is expected to be 8 characters long.
            Assert.Equal(8, order.OrderNumber.Length);

            // The first update moves the slot's link from the cart item to the order item and
            // keeps the slot Reserved.
            Publish(new OrderUpdatedEvent(order));
            Assert.Equal(AvailStatus.Reserved, slot().AvailStatus);
            Assert.Equal(orderItem.Id, slot().OrderItemId);
            Assert.Null(slot().ShoppingCartItemId);

            order.OrderStatus = OrderStatus.Processing;
            // Paying a Processing order and then updating it records one Complete court
            // transaction. The transaction belongs to the group's company and starts at the slot's
            // start, 14:00 tomorrow.
            Publish(new OrderPaidEvent(order));
            Publish(new OrderUpdatedEvent(order));
            var trax = transactions.GetAllCourtTransactions().Single();
            Assert.Equal(CourtTransactionStatus.Complete, trax.TransactionStatus);
            Assert.Equal(Group.Company_Id, trax.CompanyId);
            Assert.Equal(Tomorrow.AddHours(14), trax.StartProductVariantValueUTC);

            order.OrderStatus = OrderStatus.Complete;
            // Completing the order clears the order item link and must not add a second
            // transaction; cancelling afterwards frees the slot.
            Publish(new OrderUpdatedEvent(order));
            Assert.Null(slot().OrderItemId);
            Assert.Single(transactions.GetAllCourtTransactions());

            order.OrderStatus = OrderStatus.Cancelled;
            Publish(new OrderUpdatedEvent(order));
            Assert.Equal(AvailStatus.Available, slot().AvailStatus);
        }

        [Fact]
        public void Paid_order_with_a_product_that_is_no_facility_completes_its_court_transaction()
        {
            // The towel line is deleted from the cart, but its product id is kept for an order
            // line. The order therefore mixes a product that is no facility with a court line, and
            // the paid event must still complete the court transaction.
            var towel = AddTowelToCart();
            Resolve<IShoppingCartService>().DeleteShoppingCartItem(towel.Id);

            var item = AddToCart(15).Item;
            var order = new Order { CustomerId = item.CustomerId, OrderStatus = OrderStatus.Complete, PaymentStatus = PaymentStatus.Paid };
            order.OrderItems.Add(new OrderItem { ProductId = towel.ProductId, Quantity = 1 });
            order.OrderItems.Add(new OrderItem { ProductId = Court.Id, AttributesXml = item.AttributesXml, Quantity = 1 });
            Resolve<IOrderService>().InsertOrder(order);

            Publish(new OrderPaidEvent(order));
            Assert.Equal(CourtTransactionStatus.Complete, Resolve<ICourtTransactionService>().GetAllCourtTransactions().Single().TransactionStatus);
        }

        [Fact]
        public void Order_notification_gets_the_reservation_contacts_as_bcc()
        {
            var company = Resolve<ICompanyService>().GetCompanyById(Group.Company_Id.Value);
            var contact = Resolve<ICustomerService>().GetCustomerByUsername("dewi.pratama@mail-two.example");
            // A customer joins the company as a reservation contact. The store owner's order
            // placed mail, for an order holding the court and a towel line, must then carry
            // exactly that contact's email as BCC.
            company.CompanyMembers.Add(new CompanyMember { Customer = contact, ContactType = CompanyContactType.ContactReservation });
            Resolve<ICompanyService>().UpdateCompany(company);
            var order = new Order();
            order.OrderItems.Add(new OrderItem { ProductId = Court.Id });
            order.OrderItems.Add(new OrderItem { ProductId = AddTowelToCart().ProductId });
            Resolve<IOrderService>().InsertOrder(order);

            var message = new MessageTemplate { Name = "OrderPlaced.StoreOwnerNotification" };
            Publish(new MessageTokensAddedEvent<Token>(message, new List<Token> { new Token("Order.ID", order.Id) }));

            Assert.Equal(contact.Email, message.BccEmailAddresses);
        }

        [Fact]
        public void Cart_line_shows_the_slot_and_product_page_gets_the_court_time()
        {
            var slot = Slot(Tomorrow.AddHours(16));
            var code = Court.ProductVariantAttributes.Single(o => o.ProductAttributeId == Resolve<SportCenterSetting>().ProdAttrId_InvTypeCode);
            // The value is built as inventory item id, slot id and 0, joined by colons. The
            // handler turns it into start and end lines, so the 16:00 slot ends at 16:59, a minute
            // before the next hour.
            var info = new ModifyAttributeInfoEvent { Pva = code, PvaValue = $"{slot.InvTypeItem_Id}:{slot.Id}:0" };
            Publish(info);
            Assert.Equal("Start: 16:00 <br />End: 16:59<br />", info.AllProductAttributeInfos.ToString());

            // The view event for the court attributes partial must put the facility's local time
            // into ViewData under "CourtDateNow_" plus the product id. A minute either way allows
            // for the time between the reads.
            var view = new ViewDataAppend("_Attributes_Court", Court.Id);
            Publish(view);
            Assert.InRange((DateTime)view.ViewData["CourtDateNow_" + Court.Id], Facility.DateTimeNow().AddMinutes(-1), Facility.DateTimeNow().AddMinutes(1));
        }
    }
}
