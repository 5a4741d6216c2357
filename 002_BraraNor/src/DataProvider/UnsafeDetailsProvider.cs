/*
 * Looks up the UnsafeDetails row belonging to an observation through an observationIdFK index,
 * which the constructor maps and initializes before any query.
 */
using System.Linq;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;

namespace BraraNor.DataProvider
{
    /// <summary>
    /// Unsafe details under local keys, indexed by their observation.
    /// </summary>
    public sealed class UnsafeDetailsProvider : BaseProvider<UnsafeDetails>, IUnsafeDetailsProvider
    {
        private const string ObservationIdIndex = "observationIdFK";

        public UnsafeDetailsProvider()
        {
            LexInstance.Map<UnsafeDetails>().Automap(i => i.Id, true)
                .WithIndex(ObservationIdIndex, i => i.observationIdFK);
            LexInstance.Initialize();
        }

        public int? SelectUnsafeDetailsIdByObservationId(int observationId)
        {
            // Casting to int? makes FirstOrDefault return null when the observation has no row,
            // rather than 0.
            return Table.IndexQueryByKey(ObservationIdIndex, observationId).ToList().Select(d => (int?)d.Id).FirstOrDefault();
        }
    }
}
