/*
 * Segment with an id, a name and the id of its project.
 */
namespace BraraNor.ServiceModel
{
    public class Segment
    {
        public int id { get; set; }
        public string name { get; set; }
        public int projectId { get; set; }
    }
}
