using Renravia.SportCenter.Services;
using SmartStore.Services.Tasks;

namespace Renravia.SportCenter.Tasks
{
    /// <summary>
    /// Removes the court items of a cart once they expired, which frees their slots
    /// </summary>
    public class ShoppingCartItemsTimeoutTask : ITask
    {
        private readonly ISportCenterService _sportCenterService;

        public ShoppingCartItemsTimeoutTask(ISportCenterService sportCenterService)
        {
            _sportCenterService = sportCenterService;
        }

        public void Execute(TaskExecutionContext ctx)
        {
            // All the work is in ShoppingCartItemsTimeout, and ctx is not used.
            _sportCenterService.ShoppingCartItemsTimeout();
        }
    }
}
