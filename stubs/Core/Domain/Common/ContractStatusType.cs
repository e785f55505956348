// Stand-in for SmartStore.NET (host type; not the real product).
namespace SmartStore.Core.Domain.Common
{
	/// <summary>State of a company's contract, following its contract dates.</summary>
	public enum ContractStatusType
	{
		None = 0,
		Active = 1,
		Expired = 2,
	}
}
