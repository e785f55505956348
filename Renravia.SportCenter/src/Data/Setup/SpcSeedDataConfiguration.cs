using System;
using SmartStore.Core.Domain.Localization;

namespace Renravia.SportCenter.Data.Setup
{
	/// <summary>
	/// What the sample data seeder needs: the language and its seed data
	/// </summary>
	public class SpcSeedDataConfiguration
	{
		public Language Language { get; set; }
		public SpcInvariantSeedData Data { get; set; }
		public bool StoreMediaInDB { get; set; } = true;
		/// <summary>
		/// Defaults to a no-op so the seeder can report progress without a null check when no
		/// callback is supplied.
		/// </summary>
		public Action<string> ProgressMessageCallback { get; set; } = x => { };
	}
}
