/*
 * Image record with a file name, pixel size and three URLs for full, reduced and thumbnail
 * resolution.
 */
namespace BraraNor.ServiceModel
{
    public class OpenIssueImage
    {
        public string fileName { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public string fullResUrl { get; set; }
        public string reducedUrl { get; set; }
        public string thumbUrl { get; set; }
    }
}
