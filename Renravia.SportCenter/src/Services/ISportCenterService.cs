/*
 * Declares hooks for three scheduled jobs, each with init, delete and update members, plus a
 * direct call for the cart timeout work.
 */
using System.Web;
using Renravia.SportCenter.Domain;
using SmartStore;
using SmartStore.Core.Domain.Common;
using SmartStore.Core.Domain.Orders;
using System.Data.Entity;
using SmartStore.Services.Security;


namespace Renravia.SportCenter.Services
{
	public interface ISportCenterService
	{
		void SendCompanyTraxInvoiceReportTaskInit();
		void SendCompanyTraxInvoiceReportTaskDelete();
		/// <summary>
		/// Each update takes an enabled flag and an optional cron expression that defaults to null.
		/// </summary>
		void SendCompanyTraxInvoiceReportTaskUpdate(bool enabled, string cronExpression = null);
        void ShoppingCartItemsTimeout();
        void VerifyContractPeriodTaskInit();
        void VerifyContractPeriodTaskDelete();
        void VerifyContractPeriodTaskUpdate(bool enabled, string cronExpression = null);

		void ShoppingCartItemsTimeoutTaskInit();
		void ShoppingCartItemsTimeoutTaskDelete();
		void ShoppingCartItemsTimeoutTaskUpdate(bool enabled, string cronExpression = null);
	}
}
