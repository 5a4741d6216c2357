/*
 * Looks up CorrectedDetails records, mapped with Id as key, by the unsafe details record they
 * point to.
 */
using System.Linq;
using BraraNor.DataProvider.Abstraction;
using BraraNor.DataProvider.ResultSets;
using BraraNor.Model;

namespace BraraNor.DataProvider
{
    public sealed class CorrectedDetailsProvider : BaseProvider<CorrectedDetails>, ICorrectedDetailsProvider
    {
        public CorrectedDetailsProvider()
        {
            LexInstance.Map<CorrectedDetails>().Automap(i => i.Id, true);
            LexInstance.Initialize();
        }

        public int? SelectCorrectedDetailsIdByUnsafeDetailsId(int unsafeDetailsId)
        {
            var ids = Table.Where(d => d.unsafeDetailsIdFK == unsafeDetailsId).Select(d => d.Id);
            // Returns the first matching Id, or null when no corrected details reference
            // unsafeDetailsId.
            if (ids.Count() > 0)
            {
                return ids.First();
            }
            return null;
        }
    }
}
