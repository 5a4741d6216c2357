namespace BraraNor.Model
{
    /// <summary>
    /// Where the user was in an unfinished observation, kept as JSON by StateService so the
    /// observation can be continued after a restart.
    /// </summary>
    public class ObservationState
    {
        public int InspectionId { get; set; }
        public int CategoryId { get; set; }

        /// <summary>
        /// Null while the observation has not been saved yet.
        /// </summary>
        public int? ObservationId { get; set; }
    }
}
