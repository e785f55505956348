/*
 * Shapes the admin menu by role. When the current customer holds the SportCenterAdmin role,
 * BuildMenuCore hides most top-level sections through ShowHideMenu, trims the users and sales
 * sections, appends a link to edit that customer's own company and stops there. All other users
 * get a single Sport Center entry that opens the plugin's configuration page.
 */
namespace Renravia.SportCenter
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Web.Mvc;
	using SmartStore;
	using SmartStore.Collections;
	using SmartStore.Core;
    using SmartStore.Core.Domain.Customers;
    using SmartStore.Core.Infrastructure;
    using SmartStore.Services.Customers;
    using SmartStore.Web.Framework.UI;

	public class AdminMenu : AdminMenuProvider
	{
        private readonly IWorkContext _workContext;
        private readonly ICustomerService _customerService;
        private readonly ICompanyService _companyService;

        /// <summary>
        /// Services come from EngineContext rather than from constructor parameters, so they must
        /// already be registered when this menu provider is created.
        /// </summary>
        public AdminMenu()
        {
            _workContext = EngineContext.Current.Resolve<IWorkContext>();
            _customerService = EngineContext.Current.Resolve<ICustomerService>();
            _companyService = EngineContext.Current.Resolve<ICompanyService>();
		}

		protected override void BuildMenuCore(TreeNode<MenuItem> pluginsNode)
		{
            var allCustomerRoles = _customerService.GetAllCustomerRoles();

            List<string> spcUserRolesSystemName = new List<string>() { "SportCenterAdmin" };

            // The role match uses case-sensitive string equality and succeeds if any one of the
            // customer's roles is SportCenterAdmin.
            if (_workContext.CurrentCustomer.CustomerRoles.Where(o => spcUserRolesSystemName.Contains(o.SystemName)).ToList().Any())
            {
                // hide all without (spc related) sales and 2 other categories
                ShowHideMenu("catalog", pluginsNode.Root, 1, false);
                ShowHideMenu("promotions", pluginsNode.Root, 1, false);
                ShowHideMenu("cms", pluginsNode.Root, 1, false);
                ShowHideMenu("configuration", pluginsNode.Root, 1, false);
                ShowHideMenu("system", pluginsNode.Root, 1, false);
                ShowHideMenu("plugins", pluginsNode.Root, 1, false);

                // First throws if the root has no child with Id users, and the same holds for
                // sales below, whereas ShowHideMenu silently skips ids it cannot find.
                ShowHideMenu("companies", pluginsNode.Root.Children.First(o => o.Value.Id == "users"), 1, false);
                ShowHideMenu("customer-roles", pluginsNode.Root.Children.First(o => o.Value.Id == "users"), 1, false);
                ShowHideMenu("customer-reports", pluginsNode.Root.Children.First(o => o.Value.Id == "users"), 1, false);
                ShowHideMenu("external-auth", pluginsNode.Root.Children.First(o => o.Value.Id == "users"), 1, false);
                // Every direct child of sales outside these three ids is hidden; for example, a
                // child with Id shipments would become invisible.
                ShowOnly(new string[] { "orders", "bestsellers", "flopsellers" }, pluginsNode.Root.Children.First(o=> o.Value.Id == "sales"));
                

                // The customer must be a company member, because Company_Id is read from the
                // result without a check. The early return below keeps the Sport Center
                // configuration entry out of this role's menu.
                var myCompany = _companyService.GetMemberByCustomerId(_workContext.CurrentCustomer.Id);
                var myCompanyMenuItem = new MenuItem().ToBuilder()
                    .Text("My Company")
                    .ResKey("Plugins.FriendlyName.Renravia.SportCenter.MyCompany")
                    .Icon("send-o")
                    .Action("Edit", "Company", new { area = "Admin", id = myCompany.Company_Id })
                    .ToItem();
                pluginsNode.Root.Append(myCompanyMenuItem);

                return;
            }

            var sportCenterMenuItem = new MenuItem().ToBuilder()
                .Text("Sport Center")
                .ResKey("Plugins.FriendlyName.Renravia.SportCenter")
                .Icon("send-o")
                .Action("ConfigurePlugin", "Plugin", new { area = "Admin", systemName = "Renravia.SportCenter" })
                .ToItem();

            pluginsNode.Root.Append(sportCenterMenuItem);
        }

        /// <summary>
        /// Supports the Companies system menu
        /// </summary>
        /// <param name="menuIds"></param>
        /// <param name="parent"></param>
        private void ShowOnly(IEnumerable<string> menuIds, TreeNode<MenuItem> parent)
        {
            // An empty list changes nothing instead of hiding everything. Otherwise each direct
            // child's Visible is overwritten with whether its Id is listed, while grandchildren
            // keep their setting.
            if (menuIds.Any())
            {
                foreach (var child in parent.Children)
                {
                    if (menuIds.Contains(child.Value.Id))
                        child.Value.Visible = true;
                    else
                        child.Value.Visible = false;
                }
            }
        }

        /// <summary>
        /// Supports the Companies system menu
        /// </summary>
        /// <param name="menuId"></param>
        /// <param name="parent"></param>
        /// <param name="menuLevel"></param>
        /// <param name="visible"></param>
        private void ShowHideMenu(string menuId, TreeNode<MenuItem> parent, int menuLevel = 1, bool visible = true)
        {
            TreeNode<MenuItem> foundItem = null;
            // Only level 1 is handled, setting the first direct child with that Id. Any other
            // level, or an unmatched id, leaves the tree unchanged.
            if (menuLevel == 1)
            {
                foundItem = parent.Children.FirstOrDefault(o => o.Value.Id == menuId);
                if (foundItem != null)
                {
                    foundItem.Value.Visible = visible;
                }
            }
        }

        public override int Ordinal => 100;
	}
}
