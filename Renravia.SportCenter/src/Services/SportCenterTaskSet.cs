/*
 * Holds the plugin's system name and the task type strings used as lookup keys when registering,
 * updating and deleting its scheduled tasks.
 */
using SmartStore;
using SmartStore.Core.Infrastructure;
using SmartStore.Utilities;


namespace Renravia.SportCenter.Services
{
	/// <summary>
	/// Common constants for a task
	/// </summary>
	public static class SportCenterTaskSet
	{
		public static string SystemName
		{
			get { return "Renravia.SportCenter"; }
		}

		/// <summary>
		/// Each value is an assembly-qualified name, type then assembly, so it must match the task
		/// class's namespace, name and assembly.
		/// </summary>
		public static string SendCompanyTraxInvoiceReportTaskType
		{
			get { return "Renravia.SportCenter.Tasks.SendCompanyTraxInvoiceReportTask, Renravia.SportCenter"; }
		}

		public static string ShoppingCartItemsTimeoutTaskType
		{
			get { return "Renravia.SportCenter.Tasks.ShoppingCartItemsTimeoutTask, Renravia.SportCenter"; }
		}

		public static string VerifyContractPeriodTaskType
		{
			get { return "Renravia.SportCenter.Tasks.VerifyContractPeriodTask, Renravia.SportCenter"; }
		}

    }
}
