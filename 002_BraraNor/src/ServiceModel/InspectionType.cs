/*
 * One node of the inspection type tree, carrying its own field metadata, observation metadata and
 * category tree.
 */
namespace BraraNor.ServiceModel
{
    public class InspectionType
    {
        public int id { get; set; }
        public string code { get; set; }
        public string label { get; set; }
        public int displayOrder { get; set; }
        public bool concrete { get; set; }

        /// <summary>
        /// Child types nest recursively; GetInspectionTypesResponse counts nodes by walking this
        /// array down to every leaf.
        /// </summary>
        public InspectionType[] inspectionTypes { get; set; }
        public InspectionMetadata[] inspectionMetadata { get; set; }
        public ObservationMetadata[] observationMetadata { get; set; }
        public Category[] categories { get; set; }
    }
}
