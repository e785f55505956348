/*
 * Registers a stateless widget provider that offers two profile page widget zones. It sends its
 * configuration page to the Configure action of the Facility controller in the
 * Renravia.SportCenter area, the same route FacilityProvider uses.
 */
using System.Collections.Generic;
using System.Web.Routing;
using SmartStore.Core.Plugins;
using SmartStore.Services.Cms;

namespace Renravia.SportCenter.Providers
{
	[SystemName("SportCenter.CourtType")]
    [FriendlyName("Sport Center Facility")]
    [DisplayOrder(2)]
    public partial class CourtTypeProvider : IWidget, IProvider, IUserEditable, IConfigurable
	{
		public void GetConfigurationRoute(out string actionName, out string controllerName, out RouteValueDictionary routeValues)
		{
			actionName = "Configure";
			controllerName = "Facility";
			routeValues = new RouteValueDictionary() { { "area", "Renravia.SportCenter" } };
		}

		public IList<string> GetWidgetZones()
		{
			return new List<string> { "profile_page_info_userdetails", "profile_page_info_userstats" };
		}
	}
}
