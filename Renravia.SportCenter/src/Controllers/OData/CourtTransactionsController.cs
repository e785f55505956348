/*
 * Exposes CourtTransaction entities over OData through the generic WebApiEntityController, backed
 * by ICourtTransactionService and limited to ManageCatalog callers.
 */
using Renravia.SportCenter.Domain;
using Renravia.SportCenter.Services;
using SmartStore.Web.Framework.WebApi;
using SmartStore.Web.Framework.WebApi.Security;

namespace Renravia.SportCenter.Controllers.OData
{
    [WebApiAuthenticate(Permission = "ManageCatalog")]
    public class CourtTransactionsController : WebApiEntityController<CourtTransaction, ICourtTransactionService>
    {
    }
}
