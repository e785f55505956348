/*
 * Registers three routes for the plug-in. All of them carry area Renravia.SportCenter and look
 * only at controllers in Renravia.SportCenter.Controllers. MVC uses the first route that matches,
 * so the two specific routes come before the general one. For example,
 * Plugins/SportCenter/Company/Save goes to SportCenter's Save action through the Company route. If
 * the general route came first, it would look for a controller named Company.
 */
using System.Web.Mvc;
using System.Web.Routing;
using SmartStore.Web.Framework.Routing;

namespace Renravia.SportCenter
{
    public class RouteProvider : IRouteProvider
    {
        public void RegisterRoutes(RouteCollection routes)
        {
            routes.MapRoute("Renravia.SportCenter.SPC.Facility",
                 "Plugins/SportCenter/Facility/{action}",
                 new { controller = "Facility" },
                 new[] { "Renravia.SportCenter.Controllers" }
            )
            .DataTokens["area"] = "Renravia.SportCenter";

            routes.MapRoute("Renravia.SportCenter.SPC.Company",
                 "Plugins/SportCenter/Company/{action}/{id}",
                 new { controller = "SportCenter", action = "CompanyEditTab", id = UrlParameter.Optional },
                 new[] { "Renravia.SportCenter.Controllers" }
            )
            .DataTokens["area"] = "Renravia.SportCenter";

            routes.MapRoute("Renravia.SportCenter",
                 "Plugins/SportCenter/{controller}/{action}",
                 new { controller = "SportCenter", action = "Configure" },
                 new[] { "Renravia.SportCenter.Controllers" }
            )
            .DataTokens["area"] = "Renravia.SportCenter";
        }

        /// <summary>
        /// The host registers providers in descending Priority order, so 0 puts these routes after
        /// those of any provider with a higher value.
        /// </summary>
        public int Priority
        {
            get { return 0; }
        }
    }
}
