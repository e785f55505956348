// Stand-in for SmartStore.NET (host type; not the real product).
namespace SmartStore.Core.Domain.Directory
{
	/// <summary>Kind of location a destination item stands for.</summary>
	public enum DestinationType
	{
		None = 0,
		Country = 1,
		StateProvince = 2,
		City = 3,
		Area = 4,
	}
}
