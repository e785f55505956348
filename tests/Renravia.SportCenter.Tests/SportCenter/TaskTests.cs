using System;
using System.Collections.Specialized;
using System.Linq;
using Renravia.SportCenter.Domain;
using Renravia.SportCenter.Helpers;
using Renravia.SportCenter.Services;
using SmartStore;
using SmartStore.Core.Data;
using SmartStore.Core.Domain.Catalog;
using SmartStore.Core.Domain.Common;
using SmartStore.Core.Domain.Customers;
using SmartStore.Core.Domain.Messages;
using SmartStore.Core.Domain.Orders;
using SmartStore.Services.Catalog;
using SmartStore.Services.Orders;
using SmartStore.Services.Tasks;
using Xunit;

namespace Renravia.SportCenter.Tests
{
    public class TaskTests : EngineTestBase
    {
        private void RunTask(string type)
        {
            var tasks = Resolve<IScheduleTaskService>();
            tasks.RunTask(tasks.GetTaskByType(type));
        }

        [Fact]
        public void Cart_timeout_removes_expired_item_and_frees_its_slot()
        {
            var product = Resolve<IRepository<Product>>().Table.Single(o => o.Sku == "Cydatra-Futsal-Field-A");
            var facility = new SportFacility { ProductId = product.Id, CompanyId = product.Company_Id.Value, FacilityType = FacilityType.Court, Operation_Start = TimeSpan.FromHours(8), Operation_End = TimeSpan.FromHours(22) };
            Resolve<ISportFacilityService>().InsertFacility(facility);
            var invType = new CourtInvType { ProductId = product.Id, CompanyId = facility.CompanyId };
            invType.Items.AddRange(facility.BuildScheduleDefault(product));
            Resolve<ICourtInvTypeService>().InsertInvType(invType);
            var day = DateTime.Today.AddDays(2);
            var schedules = Resolve<ICourtScheduleService>();
            schedules.BulkUpdate(product, facility, day, day, null, 50m, AvailStatus.Available);

            var master = invType.Items.OrderBy(o => o.OrderIndex).ElementAt(3);
            var slot = schedules.GetAllSchedules().Single(o => o.InvTypeItem_Id == master.Id && o.DayProductVariantValue == day);
            var rate = schedules.GetAllScheduleRates().Single(o => o.InvTypeItem_Id == master.Id && o.DayProductVariantValue == day);
            var setting = Resolve<SportCenterSetting>();
            var pvas = Resolve<IProductAttributeService>().GetProductVariantAttributesByProductId(product.Id);
            Func<int, string> key = attributeId => pvas.Where(o => o.ProductAttributeId == attributeId)
                .Select(o => "product_attribute_{0}_0_{1}_{2}".FormatWith(product.Id, attributeId, o.Id)).Single();
            var form = new NameValueCollection
            {
                { key(setting.ProdAttrId_Day) + "_day", day.Day.ToString() },
                { key(setting.ProdAttrId_Day) + "_month", day.Month.ToString() },
                { key(setting.ProdAttrId_Day) + "_year", day.Year.ToString() },
                { key(setting.ProdAttrId_InvTypeCode), "{0}:{1}:{2}".FormatWith(master.Id, slot.Id, rate.Id) }
            };
            var ctx = new AddToCartContext { Product = product, AttributeForm = form, CartType = ShoppingCartType.ShoppingCart, Quantity = 1 };
            Resolve<IShoppingCartService>().AddToCart(ctx);

            Assert.Empty(ctx.Warnings);
            Assert.Equal(AvailStatus.Reserved, slot.AvailStatus);
            Assert.Equal(ctx.Item.Id, slot.ShoppingCartItemId);

            RunTask(SportCenterTaskSet.ShoppingCartItemsTimeoutTaskType);
            Assert.Contains(Resolve<IRepository<ShoppingCartItem>>().Table, o => o.Id == ctx.Item.Id);

            ctx.Item.AutoCancelPendingExpired = DateTime.Now.AddMinutes(-1);
            RunTask(SportCenterTaskSet.ShoppingCartItemsTimeoutTaskType);

            Assert.Empty(Resolve<IRepository<ShoppingCartItem>>().Table);
            Assert.Equal(AvailStatus.Available, slot.AvailStatus);
            Assert.Null(slot.ShoppingCartItemId);
        }

        [Fact]
        public void Contract_status_follows_contract_dates()
        {
            var companies = Resolve<ISportCompanyService>();
            var expired = new SportCompany { CompanyId = 101, ContractStart = DateTime.Now.AddYears(-1), ContractExpired = DateTime.Now.AddDays(-1), ContractStatus = ContractStatusType.Active };
            var active = new SportCompany { CompanyId = 102, ContractStart = DateTime.Now.AddDays(-1), ContractExpired = DateTime.Now.AddYears(1) };
            var future = new SportCompany { CompanyId = 103, ContractStart = DateTime.Now.AddDays(1) };
            new[] { expired, active, future }.Each(companies.InsertSportCompany);

            RunTask(SportCenterTaskSet.VerifyContractPeriodTaskType);

            Assert.Equal(ContractStatusType.Expired, companies.GetSportCompanybyCompanyId(101).ContractStatus);
            Assert.Equal(ContractStatusType.Active, companies.GetSportCompanybyCompanyId(102).ContractStatus);
            Assert.Equal(ContractStatusType.None, companies.GetSportCompanybyCompanyId(103).ContractStatus);
        }

        [Fact]
        public void Invoice_holds_uninvoiced_completed_transactions_and_is_mailed_once()
        {
            var company = Resolve<IRepository<Company>>().Table.Single(o => o.SystemName == "CydatraSportCenter");
            var spc = new SportCompany { CompanyId = company.Id };
            Resolve<ISportCompanyService>().InsertSportCompany(spc);
            var transactions = Resolve<ICourtTransactionService>();
            Func<CourtTransactionStatus, CourtTransaction> add = status =>
            {
                var t = new CourtTransaction { CompanyId = company.Id, OrderId = 7, TransactionStatus = status, StartProductVariantValueUTC = DateTime.UtcNow };
                transactions.InsertCourtTransaction(t);
                return t;
            };
            var done = new[] { add(CourtTransactionStatus.Complete), add(CourtTransactionStatus.Complete) };
            var pending = add(CourtTransactionStatus.Pending);

            RunTask(SportCenterTaskSet.SendCompanyTraxInvoiceReportTaskType);
            RunTask(SportCenterTaskSet.SendCompanyTraxInvoiceReportTaskType);

            var invoice = Resolve<IRepository<SportCompanyInvoice>>().Table.Single();
            Assert.Equal(company.Id, invoice.CompanyId);
            Assert.Equal(done.Select(o => o.Id), invoice.Transactions.Select(o => o.Id).OrderBy(o => o));
            Assert.True(done.All(o => o.ItemOfInvoiceId == invoice.Id) && pending.ItemOfInvoiceId == null);
            Assert.NotNull(invoice.Sent);
            Assert.Equal(invoice.Sent, spc.LastSendTraxInvoice);
            var email = Resolve<IRepository<QueuedEmail>>().Table.Single();
            Assert.Equal("dewi.pratama@mail-one.example", email.To);
            Assert.Contains("#" + invoice.Id, email.Subject);
        }

        [Fact]
        public void Task_registration_init_update_delete()
        {
            var service = Resolve<ISportCenterService>();
            var tasks = Resolve<IScheduleTaskService>();
            Func<int> count = () => tasks.GetAllTasks().Count(o => o.Type.StartsWith("Renravia.SportCenter.Tasks."));

            service.SendCompanyTraxInvoiceReportTaskDelete();
            service.ShoppingCartItemsTimeoutTaskDelete();
            service.VerifyContractPeriodTaskDelete();
            Assert.Equal(0, count());

            for (var i = 0; i < 2; i++)
            {
                service.SendCompanyTraxInvoiceReportTaskInit();
                service.ShoppingCartItemsTimeoutTaskInit();
                service.VerifyContractPeriodTaskInit();
            }
            Assert.Equal(3, count());

            service.VerifyContractPeriodTaskUpdate(false, "0 2 * * *");
            service.ShoppingCartItemsTimeoutTaskUpdate(false);
            var task = tasks.GetTaskByType(SportCenterTaskSet.VerifyContractPeriodTaskType);
            Assert.False(task.Enabled);
            Assert.Equal("0 2 * * *", task.CronExpression);
            Assert.Equal("* * * * *", tasks.GetTaskByType(SportCenterTaskSet.ShoppingCartItemsTimeoutTaskType).CronExpression);
        }
    }
}
