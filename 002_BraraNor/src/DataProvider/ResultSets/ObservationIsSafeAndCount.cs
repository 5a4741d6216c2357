namespace BraraNor.DataProvider.ResultSets
{
    /// <summary>
    /// One observation of an inspection: whether it is safe and how many times it was recorded.
    /// </summary>
    public class ObservationIsSafeAndCount
    {
        public ObservationIsSafeAndCount(int observationId, int inspectionId, bool isSafe, int count)
        {
            ObservationId = observationId;
            InspectionId = inspectionId;
            Safe = isSafe;
            Count = count;
        }

        public int ObservationId { get; set; }
        public int InspectionId { get; set; }
        public bool Safe { get; set; }
        public int Count { get; set; }
    }
}
