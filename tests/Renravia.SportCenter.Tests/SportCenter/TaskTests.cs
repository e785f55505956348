/*
 * Runs the plug-in's scheduled tasks by type through the task service and checks their effects.
 * The contract task sets each company's status from its contract dates. The invoice task gathers
 * uninvoiced completed court transactions into one company invoice and mails it once. Task
 * registration can be deleted, created only once however often init runs, and updated.
 */
using System;
using System.Linq;
using Renravia.SportCenter.Domain;
using Renravia.SportCenter.Services;
using SmartStore;
using SmartStore.Core.Data;
using SmartStore.Core.Domain.Common;
using SmartStore.Core.Domain.Customers;
using SmartStore.Core.Domain.Messages;
using SmartStore.Services.Tasks;
using Xunit;

namespace Renravia.SportCenter.Tests
{
    public class TaskTests : EngineTestBase
    {
        /// <summary>
        /// Fetches the registered task by its type name and runs it at once, whatever its cron
        /// schedule.
        /// </summary>
        private void RunTask(string type)
        {
            var tasks = Resolve<IScheduleTaskService>();
            tasks.RunTask(tasks.GetTaskByType(type));
        }

        [Fact]
        public void Contract_status_follows_contract_dates()
        {
            var companies = Resolve<ISportCompanyService>();
            // The first company's contract ended yesterday while it is still marked Active, so it
            // must become Expired. The second is inserted without a status inside its dates and
            // must end Active. The third starts tomorrow and must keep None.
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
            // Every transaction belongs to the seeded company and order 7 and starts now in UTC;
            // only the status differs.
            Func<CourtTransactionStatus, CourtTransaction> add = status =>
            {
                var t = new CourtTransaction { CompanyId = company.Id, OrderId = 7, TransactionStatus = status, StartProductVariantValueUTC = DateTime.UtcNow };
                transactions.InsertCourtTransaction(t);
                return t;
            };
            var done = new[] { add(CourtTransactionStatus.Complete), add(CourtTransactionStatus.Complete) };
            var pending = add(CourtTransactionStatus.Pending);

            // The task runs twice, yet a single invoice and a single queued email are required, so
            // the second run must neither invoice nor mail again.
            RunTask(SportCenterTaskSet.SendCompanyTraxInvoiceReportTaskType);
            RunTask(SportCenterTaskSet.SendCompanyTraxInvoiceReportTaskType);

            var invoice = Resolve<IRepository<SportCompanyInvoice>>().Table.Single();
            Assert.Equal(company.Id, invoice.CompanyId);
            // The invoice holds just the two Complete transactions, each linked back through
            // ItemOfInvoiceId, while the Pending one stays unlinked; its Sent time is also copied
            // to the sport company's LastSendTraxInvoice.
            Assert.Equal(done.Select(o => o.Id), invoice.Transactions.Select(o => o.Id).OrderBy(o => o));
            Assert.True(done.All(o => o.ItemOfInvoiceId == invoice.Id) && pending.ItemOfInvoiceId == null);
            Assert.NotNull(invoice.Sent);
            Assert.Equal(invoice.Sent, spc.LastSendTraxInvoice);
            var email = Resolve<IRepository<QueuedEmail>>().Table.Single();
            // The mail goes to the seeded admin account, and its subject carries the invoice id
            // after "#".
            Assert.Equal("dewi.pratama@mail-one.example", email.To);
            Assert.Contains("#" + invoice.Id, email.Subject);
        }

        [Fact]
        public void Task_registration_init_update_delete()
        {
            var service = Resolve<ISportCenterService>();
            var tasks = Resolve<IScheduleTaskService>();
            Func<int> count = () => tasks.GetAllTasks().Count(o => o.Type.StartsWith("Renravia.SportCenter.Tasks."));

            // Deleting all three tasks first makes the count start from zero, whatever install
            // registered.
            service.SendCompanyTraxInvoiceReportTaskDelete();
            service.ShoppingCartItemsTimeoutTaskDelete();
            service.VerifyContractPeriodTaskDelete();
            Assert.Equal(0, count());

            // Each init runs twice, and the count of 3 shows that a second init adds no duplicate.
            for (var i = 0; i < 2; i++)
            {
                service.SendCompanyTraxInvoiceReportTaskInit();
                service.ShoppingCartItemsTimeoutTaskInit();
                service.VerifyContractPeriodTaskInit();
            }
            Assert.Equal(3, count());

            // The contract task update sets both its enabled flag and its cron expression. After
            // the cart timeout update, given only false, that task stays on the every-minute cron
            // "* * * * *".
            service.VerifyContractPeriodTaskUpdate(false, "0 2 * * *");
            service.ShoppingCartItemsTimeoutTaskUpdate(false);
            var task = tasks.GetTaskByType(SportCenterTaskSet.VerifyContractPeriodTaskType);
            Assert.False(task.Enabled);
            Assert.Equal("0 2 * * *", task.CronExpression);
            Assert.Equal("* * * * *", tasks.GetTaskByType(SportCenterTaskSet.ShoppingCartItemsTimeoutTaskType).CronExpression);
        }
    }
}
