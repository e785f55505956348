/*
 * Recomputes each sport company's contract status from its dates and saves only the companies
 * whose status changed. An expiry date that has passed wins over the start date. A start at or
 * before now gives Active, and anything else, including no dates set, gives None.
 */
using System;
using System.Linq;
using Renravia.SportCenter.Services;
using SmartStore.Core.Domain.Common;
using SmartStore.Services.Tasks;

namespace Renravia.SportCenter.Tasks
{
    /// <summary>
    /// A company's contract status follows its contract dates: expired once ContractExpired has passed
    /// </summary>
    public class VerifyContractPeriodTask : ITask
    {
        private readonly ISportCompanyService _sportCompanyService;

        public VerifyContractPeriodTask(ISportCompanyService sportCompanyService)
        {
            _sportCompanyService = sportCompanyService;
        }

        public void Execute(TaskExecutionContext ctx)
        {
            // Local time is read once, so every company is judged against the same moment.
            var now = DateTime.Now;
            foreach (var company in _sportCompanyService.GetSportCompanies().ToList())
            {
                var status = ContractStatusType.None;
                if (company.ContractExpired.HasValue && company.ContractExpired.Value < now)
                    status = ContractStatusType.Expired;
                else if (company.ContractStart.HasValue && company.ContractStart.Value <= now)
                    status = ContractStatusType.Active;

                if (company.ContractStatus != status)
                {
                    company.ContractStatus = status;
                    _sportCompanyService.UpdateSportCompany(company);
                }
            }
        }
    }
}
