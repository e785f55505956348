/*
 * Holds two string values, a client key identifier and a client secret, whose display labels come
 * from the resource keys named on each property.
 */
using System.Web.Mvc;
using System.Web.Routing;
using SmartStore.Web.Framework;
using SmartStore.Web.Framework.Mvc;
using SmartStore;

namespace Renravia.SportCenter.Models
{
	public partial class FacilityScheduleModel : ModelBase
	{
		[SmartResourceDisplayName("Plugins.ExternalAuth.Facebook.ClientKeyIdentifier")]
		public string ClientKeyIdentifier { get; set; }

		[SmartResourceDisplayName("Plugins.ExternalAuth.Facebook.ClientSecret")]
		public string ClientSecret { get; set; }
	}
}
