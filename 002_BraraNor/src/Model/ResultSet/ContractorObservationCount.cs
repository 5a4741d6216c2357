/*
 * Per-contractor tally of safe and unsafe observation counts, set by the constructor and mutable
 * afterwards.
 */
namespace BraraNor.Model.ResultSet
{
    public class ContractorObservationCount
    {
        public ContractorObservationCount(int contractorId, int safeCount, int unsafeCount)
        {
            ContractorId = contractorId;
            SafeCount = safeCount;
            UnsafeCount = unsafeCount;
        }

        public int ContractorId { get; set; }
        public int SafeCount { get; set; }
        public int UnsafeCount { get; set; }
    }
}
