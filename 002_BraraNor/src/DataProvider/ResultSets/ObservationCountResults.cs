namespace BraraNor.DataProvider.ResultSets
{
    /// <summary>
    /// Summed observation count of one category, safe or unsafe.
    /// </summary>
    public class ObservationCountResults
    {
        public int CategoryId { get; set; }
        public bool IsSafe { get; set; }
        public int Count { get; set; }
    }
}
