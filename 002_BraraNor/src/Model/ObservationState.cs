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

        /// <summary>
        /// False for an unsafe observation, which is what the checklist opens new.
        /// </summary>
        public bool Safe { get; set; }

        /// <summary>
        /// The values entered on the details page and not saved yet; null until the user changes
        /// something there.
        /// </summary>
        public Observation Observation { get; set; }
        public UnsafeDetails UnsafeDetails { get; set; }

        /// <summary>
        /// Null while the unsafe observation is not marked corrected.
        /// </summary>
        public CorrectedDetails CorrectedDetails { get; set; }
    }
}
