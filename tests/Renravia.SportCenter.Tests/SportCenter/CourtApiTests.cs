/*
 * Calls the plugin's Web API and OData controllers directly and unwraps their IHttpActionResult
 * answers. Schedules fetches tomorrow and the day after for the base class's court. Book posts
 * chosen hours of tomorrow back to BookingController, so the booking tests rely on the schedule
 * shape checked here. Slot reads the stored schedule at a given time, which lets a test see
 * status, cart item and attribute combination after each call. The timeout task and the cart
 * deletion run through the host's services to show how a reserved slot is kept or freed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Http.Results;
using Renravia.SportCenter.Controllers.Api;
using Renravia.SportCenter.Controllers.OData;
using Renravia.SportCenter.Domain;
using Renravia.SportCenter.Models;
using Renravia.SportCenter.Services;
using SmartStore.Core;
using SmartStore.Core.Data;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Orders;
using SmartStore.Services.Catalog;
using SmartStore.Services.Orders;
using SmartStore.Services.Tasks;
using Xunit;

namespace Renravia.SportCenter.Tests
{
    public class CourtApiTests : CourtTestBase
    {
        private List<AvailCourtModel> Schedules()
        {
            // Asks for check-in at 10:00 tomorrow and a display range from tomorrow to the day
            // after, all in the sortable "s" format; the null argument is left unset.
            var result = Resolve<CourtSchedulesController>().Get(Court.Id, Tomorrow.AddHours(10).ToString("s"), null, Tomorrow.ToString("s"), Tomorrow.AddDays(1).ToString("s"));
            // The cast throws unless the controller answers Ok with a list.
            return ((OkNegotiatedContentResult<List<AvailCourtModel>>)result).Content;
        }

        private BookingResponse Book(params int[] hours)
        {
            // Single fails unless the answer holds exactly one entry for tomorrow.
            var day = Schedules().Single(o => o.Day == Tomorrow);
            // Avails are filtered by start hour; e.g. Book(10, 11) sends the 10:00 and 11:00 slots
            // along with the whole day's price list.
            return Resolve<BookingController>().Post(new AvailCourtModel
            {
                ProductId = Court.Id,
                Day = Tomorrow,
                Avails = day.Avails.Where(o => hours.Contains(o.StartProductVariantValue.Hour)).ToList(),
                Prices = day.Prices
            });
        }

        [Fact]
        public void Court_detail_of_a_court_and_of_a_sport_center()
        {
            var court = Resolve<CourtsController>().Get(Court.Id);
            var center = Resolve<CourtsController>().Get(Group.Id);

            Assert.True(court.AvailHours > 0);
            // A single court has no field count; the center counts its one court, and both report
            // the same hours.
            Assert.Null(court.AvailCourtFields);
            Assert.Equal(1, center.AvailCourtFields);
            Assert.Equal(court.AvailHours, center.AvailHours);

            // a court closed for the day has no hours left, rather than no answer
            Facility.Operation_End = Facility.Operation_Start;
            // An end equal to the start leaves a zero span, and the call still answers, with 0
            // hours.
            Assert.Equal(0, Resolve<CourtsController>().Get(Court.Id).AvailHours);

            // nor has a product that is no facility
            var towel = new Product { Name = "Towel", ProductType = ProductType.SimpleProduct };
            Resolve<IProductService>().InsertProduct(towel);
            // A plain product with no facility also answers with 0 hours.
            Assert.Equal(0, Resolve<CourtsController>().Get(towel.Id).AvailHours);
        }

        [Fact]
        public void Schedules_with_prices_per_day_of_the_display_range()
        {
            var days = Schedules();

            // The display range gives one entry per day, both ends included.
            Assert.Equal(new[] { Tomorrow, Tomorrow.AddDays(1) }, days.Select(o => o.Day));
            // Each day lists all 24 slots, available at 120000, not only those from the 10:00
            // check-in, so Avails[10] is the 10:00 slot.
            Assert.All(days, day => Assert.Equal(24, day.Avails.Count(o => o.AvailStatus == AvailStatus.Available && o.Price == 120000M)));
            Assert.Equal(Tomorrow.AddHours(10), days[0].Avails[10].StartProductVariantValue);
            // One price per master schedule for the day.
            Assert.Equal(24, days[0].Prices.Count);

            var slot = Slot(Tomorrow.AddHours(10));
            var rate = Resolve<ICourtScheduleService>().GetAllScheduleRates().Single(o => o.InvTypeItem_Id == slot.InvTypeItem_Id && o.DayProductVariantValue == Tomorrow);
            var combination = Resolve<IProductAttributeService>().GetProductVariantAttributeCombinationById(slot.ProductVariantCombinationId.Value);
            var parser = Resolve<IProductAttributeParser>();
            var code = parser.ParseProductVariantAttributes(combination.AttributesXml).Single(o => o.ProductAttributeId == Resolve<SportCenterSetting>().ProdAttrId_InvTypeCode);
            // The slot's combination carries the code "item:slot:rate" and the slot's price.
            Assert.Equal($"{slot.InvTypeItem_Id}:{slot.Id}:{rate.Id}", parser.ParseValues(combination.AttributesXml, code.Id).Single());
            Assert.Equal(120000M, combination.Price);

            // A date string that does not parse gives BadRequest.
            Assert.IsType<BadRequestResult>(Resolve<CourtSchedulesController>().Get(Court.Id, "tomorrow"));
        }

        [Fact]
        public void Available_courts_by_court_ids()
        {
            var result = Resolve<AvailableController>().Get(new CourtSearchContext
            {
                ProductIds = new List<int> { Court.Id },
                ProductType = ProductType.SimpleProduct,
                CheckIn = Tomorrow.AddHours(10),
                ShowAvailFrom = Tomorrow,
                ShowAvailTo = Tomorrow
            });
            var courts = ((OkNegotiatedContentResult<List<AvailCourtModel>>)result).Content;

            Assert.Equal(Court.Id, courts.Single().ProductId);
            // All 24 hours of tomorrow count as available.
            Assert.Equal(24, courts.Single().AvailHours);
        }

        [Fact]
        public void Booking_reserves_slots_and_a_reserved_one_gives_a_warning()
        {
            // Booking 10:00 and 11:00 reserves both slots and links each one to a cart item.
            Assert.True(Book(10, 11).Success);
            Assert.All(new[] { 10, 11 }, hour =>
            {
                var slot = Slot(Tomorrow.AddHours(hour));
                Assert.Equal(AvailStatus.Reserved, slot.AvailStatus);
                Assert.NotNull(slot.ShoppingCartItemId);
            });

            var again = Book(11);
            Assert.False(again.Success);
            // The reserved 11:00 slot refuses a second booking with exactly one warning message.
            Assert.Equal("This schedule has been booked", again.Warnings.Single().Value.Single());
        }

        [Fact]
        public void A_slot_booked_before_it_was_saved_stays_with_its_cart_item()
        {
            // Two days after tomorrow has no saved slots, so the listed 15:00 slot comes back with
            // Id 0.
            var day = Tomorrow.AddDays(2);
            var unsaved = Resolve<CourtSchedulesController>().Get(Court.Id, day.AddHours(15).ToString("s"), null, day.ToString("s"), day.ToString("s"));
            var avails = ((OkNegotiatedContentResult<List<AvailCourtModel>>)unsaved).Content.Single().Avails.Where(o => o.StartProductVariantValue.Hour == 15).ToList();
            Assert.Equal(0, avails.Single().Id);
            // Posting without Prices still succeeds; the slot is saved at that point, reserved and
            // tied to the only cart item.
            Assert.True(Resolve<BookingController>().Post(new AvailCourtModel { ProductId = Court.Id, Day = day, Avails = avails }).Success);
            var slot = Slot(day.AddHours(15));
            var item = Resolve<IRepository<ShoppingCartItem>>().Table.Single();
            Assert.Equal(new object[] { AvailStatus.Reserved, item.Id }, new object[] { slot.AvailStatus, slot.ShoppingCartItemId });

            // its item is not expired, so the timeout task keeps it; removing it frees the slot
            var tasks = Resolve<IScheduleTaskService>();
            // The timeout task runs now, but the item is new, so it stays in the cart.
            tasks.RunTask(tasks.GetTaskByType(SportCenterTaskSet.ShoppingCartItemsTimeoutTaskType));
            Assert.Contains(item, Resolve<IRepository<ShoppingCartItem>>().Table);

            Resolve<IShoppingCartService>().DeleteShoppingCartItem(item.Id);
            // slot is the instance read before the delete, so these asserts expect the delete to
            // change that same object.
            Assert.Equal(AvailStatus.Available, slot.AvailStatus);
            Assert.Null(slot.ShoppingCartItemId);
        }

        [Fact]
        public void Customer_cart_lists_the_booked_slots()
        {
            Book(10, 11);
            var customer = Resolve<IWorkContext>().CurrentCustomer;

            var result = Resolve<ShoppingCartsController>().Get(customer.Id, ShoppingCartType.ShoppingCart);
            var cart = ((OkNegotiatedContentResult<List<ShoppingCartModel>>)result).Content.Single();

            // The cart is grouped under the sport center product, with one court whose schedules
            // are the booked 10:00 and 11:00 slots, in that order and both on tomorrow.
            Assert.Equal(Group.Id, cart.ProductParentId);
            var schedules = cart.Courts.Single().Schedules;
            Assert.Equal(new[] { 10, 11 }, schedules.Select(o => o.StartProductVariantValue.Hour));
            Assert.Equal(new[] { Slot(Tomorrow.AddHours(10)).Id, Slot(Tomorrow.AddHours(11)).Id }, schedules.Select(o => o.Id));
            Assert.Equal(new[] { Tomorrow, Tomorrow }, schedules.Select(o => o.DayProductVariantValue));

            var wishlist = Resolve<ShoppingCartsController>().Get(customer.Id, ShoppingCartType.Wishlist);
            // Nothing was added to the wishlist, so the answer is Ok with an empty list.
            Assert.Empty(((OkNegotiatedContentResult<List<ShoppingCartModel>>)wishlist).Content);
        }

        [Fact]
        public void Entity_endpoints_list_and_get()
        {
            var companies = Resolve<SportCompaniesController>();
            // CompanyId comes from the group product's company; the post answers Ok with the saved
            // entity, whose Id the following get uses.
            var company = (OkNegotiatedContentResult<SportCompany>)companies.Post(new SportCompany { CompanyId = Group.Company_Id.Value, MaxMembers = 5 });
            Assert.Equal(5, ((OkNegotiatedContentResult<SportCompany>)companies.Get(company.Content.Id)).Content.MaxMembers);
            Assert.Single(companies.Get());

            // The center and its court are the two facilities.
            Assert.Equal(2, Resolve<SportFacilitiesController>().Get().Count());
            var slot = Slot(Tomorrow.AddHours(9));
            // Assert.Same expects the avails endpoint to return the stored schedule object itself.
            Assert.Same(slot, ((OkNegotiatedContentResult<CourtSchedule>)Resolve<SportCenterAvailsController>().Get(slot.Id)).Content);
            // No transaction exists, so a get by id answers NotFound and the list is empty.
            Assert.IsType<NotFoundResult>(Resolve<CourtTransactionsController>().Get(1));
            Assert.Empty(Resolve<CourtTransactionsController>().Get());
        }
    }
}
