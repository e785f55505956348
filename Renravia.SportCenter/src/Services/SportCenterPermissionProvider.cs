/*
 * Grants a fixed set of SmartStore's standard permissions to the customer role with system name
 * "SportCenterAdmin", without defining any new permission records. The permission system reads
 * both of its methods through the IPermissionProvider interface.
 */
using SmartStore.Core.Domain.Customers;
using SmartStore.Core.Domain.Security;
using SmartStore.Services.Security;
using System.Collections.Generic;
using System.Linq;

namespace Renravia.SportCenter.Services
{
    public class SportCenterPermissionProvider : IPermissionProvider
    {
        public IEnumerable<DefaultPermissionRecord> GetDefaultPermissions()
        {
            return new[] {
                new DefaultPermissionRecord {
                    // The role is named by system name, not id. The fourteen records below mix
                    // storefront rights such as prices, cart and wishlist with back-office
                    // management rights.
                    CustomerRoleSystemName = "SportCenterAdmin",
                    PermissionRecords = new [] {
                        StandardPermissionProvider.DisplayPrices,
                        StandardPermissionProvider.EnableShoppingCart,
                        StandardPermissionProvider.EnableWishlist,
                        StandardPermissionProvider.PublicStoreAllowNavigation,
                        StandardPermissionProvider.ManageCustomers,
                        StandardPermissionProvider.ManageLanguages,
                        StandardPermissionProvider.ManageCountries,
                        StandardPermissionProvider.ManageMaintenance,
                        StandardPermissionProvider.ManageOrders,
                        StandardPermissionProvider.ManageCatalog,
                        StandardPermissionProvider.ManageProduct,
                        StandardPermissionProvider.ManageNewsletterSubscribers,
                        StandardPermissionProvider.ManagePaymentMethods,
                        StandardPermissionProvider.ManageActivityLog
                    }
                }
            };
        }

        public IEnumerable<PermissionRecord> GetPermissions()
        {
            // Empty because every record granted above already comes from
            // StandardPermissionProvider, so this provider adds no permissions of its own.
            return Enumerable.Empty<PermissionRecord>();
        }
    }
}
