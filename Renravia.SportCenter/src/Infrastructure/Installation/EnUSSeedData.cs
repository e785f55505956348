/*
 * Supplies the en-US seed data by inheriting every item of the invariant seed set unchanged.
 */
using Renravia.SportCenter.Data.Setup;

namespace Renravia.SportCenter.Infrastructure.Installation
{
    public class EnUSSeedData : SpcInvariantSeedData
    {
    }
}
