/*
 * Registers the facility widget provider, which receives its HTTP context, logger, setting service
 * and localization service through its constructor and keeps them in readonly fields. Its
 * configuration route points to the Configure action of the Facility controller in the
 * Renravia.SportCenter area. It lists two profile page widget zones, built as a new list on each
 * call.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Routing;
using SmartStore.Core.Logging;
using SmartStore.Core.Plugins;
using SmartStore.Services.Cms;
using SmartStore.Services.Configuration;
using SmartStore.Services.Localization;

namespace Renravia.SportCenter.Providers
{
	[SystemName("SportCenter.Facility")]
	[FriendlyName("Sport Center Facility")]
    [DisplayOrder(1)]
	public partial class FacilityProvider : IWidget, IProvider, IUserEditable, IConfigurable
	{
		private readonly HttpContextBase _httpContext;
		private readonly ILocalizationService _localizationService;
		private readonly ILogger _logger;
		private readonly ISettingService _settingService;

		public FacilityProvider(
			HttpContextBase httpContext,
			ILogger logger,
			ISettingService settingService,
			ILocalizationService localizationService)
		{
			_logger = logger;
			_settingService = settingService;
			_localizationService = localizationService;

			_httpContext = httpContext;
		}


		public void GetConfigurationRoute(out string actionName, out string controllerName, out RouteValueDictionary routeValues)
		{
			actionName = "Configure";
			controllerName = "Facility";
			// The area route value makes the route resolve to the controller inside the plugin's
			// area rather than one of the same name outside it.
			routeValues = new RouteValueDictionary() { { "area", "Renravia.SportCenter" } };
		}

		public IList<string> GetWidgetZones()
		{
			return new List<string> { "profile_page_info_userdetails", "profile_page_info_userstats" };
		}
	}
}
