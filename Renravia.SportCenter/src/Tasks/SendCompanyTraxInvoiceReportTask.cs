/*
 * Invoices each sport company's finished court transactions and mails the list to the company's
 * general contacts. For each company it collects transactions that are Complete and have no
 * ItemOfInvoiceId, earliest slot first, and skips the company when there are none. Otherwise it
 * inserts an invoice holding them and reads the invoice Id only after that insert, for the mail
 * text and subject. It then queues one e-mail per contact and stamps the same Sent time on the
 * invoice and on the company's LastSendTraxInvoice.
 */
using System;
using System.Linq;
using System.Text;
using Renravia.SportCenter.Domain;
using Renravia.SportCenter.Services;
using SmartStore;
using SmartStore.Core.Data;
using SmartStore.Core.Domain.Customers;
using SmartStore.Core.Domain.Messages;
using SmartStore.Services.Customers;
using SmartStore.Services.Messages;
using SmartStore.Services.Tasks;

namespace Renravia.SportCenter.Tasks
{
    /// <summary>
    /// Puts a company's completed court transactions not yet invoiced into one invoice and e-mails it to its general contacts
    /// </summary>
    public class SendCompanyTraxInvoiceReportTask : ITask
    {
        private readonly ISportCompanyService _sportCompanyService;
        private readonly ICourtTransactionService _courtTransactionService;
        private readonly IRepository<SportCompanyInvoice> _invoiceRepository;
        private readonly ICompanyService _companyService;
        private readonly IQueuedEmailService _queuedEmailService;

        public SendCompanyTraxInvoiceReportTask(
            ISportCompanyService sportCompanyService,
            ICourtTransactionService courtTransactionService,
            IRepository<SportCompanyInvoice> invoiceRepository,
            ICompanyService companyService,
            IQueuedEmailService queuedEmailService)
        {
            _sportCompanyService = sportCompanyService;
            _courtTransactionService = courtTransactionService;
            _invoiceRepository = invoiceRepository;
            _companyService = companyService;
            _queuedEmailService = queuedEmailService;
        }

        public void Execute(TaskExecutionContext ctx)
        {
            // The company list is read in full before the loop starts writing invoices, mails and
            // company updates.
            foreach (var spc in _sportCompanyService.GetSportCompanies().ToList())
            {
                var transactions = _courtTransactionService.GetAllCourtTransactions()
                    .Where(o => o.CompanyId == spc.CompanyId && o.TransactionStatus == CourtTransactionStatus.Complete && o.ItemOfInvoiceId == null)
                    .OrderBy(o => o.StartProductVariantValueUTC)
                    .ToList();
                if (!transactions.Any())
                    continue;

                var invoice = new SportCompanyInvoice { CompanyId = spc.CompanyId, Created = DateTime.UtcNow };
                invoice.Transactions.AddRange(transactions);
                _invoiceRepository.Insert(invoice);

                var body = new StringBuilder();
                body.AppendLine("Court transactions of invoice #{0}".FormatWith(invoice.Id));
                transactions.Each(o => body.AppendLine("Order {0}: court {1}, {2:yyyy-MM-dd HH:mm} - {3:HH:mm}".FormatWith(
                    o.OrderId, o.ProductId, o.StartProductVariantValueUTC, o.EndProductVariantValueUTC)));

                var company = _companyService.GetCompanyById(spc.CompanyId);
                // A company that is not found gives no contacts. A member counts only if it has
                // the General contact type, a linked customer and a non-blank address. With no
                // contacts no mail is queued, but the invoice below still gets a Sent time.
                var contacts = company == null ? Enumerable.Empty<CompanyMember>() : company.CompanyMembers
                    .Where(o => o.ContactType == CompanyContactType.General && o.Customer != null && o.Customer.Email.HasValue());
                foreach (var contact in contacts)
                {
                    // Every contact gets the same body; company cannot be null here, because
                    // contacts is empty in that case.
                    _queuedEmailService.InsertQueuedEmail(new QueuedEmail
                    {
                        To = contact.Customer.Email,
                        Subject = "{0}: court transaction invoice #{1}".FormatWith(company.Name, invoice.Id),
                        Body = body.ToString(),
                        CreatedOnUtc = DateTime.UtcNow
                    });
                }

                // Sent records when the mails were queued, not when they were delivered.
                invoice.Sent = DateTime.UtcNow;
                _invoiceRepository.Update(invoice);

                spc.LastSendTraxInvoice = invoice.Sent;
                _sportCompanyService.UpdateSportCompany(spc);
            }
        }
    }
}
