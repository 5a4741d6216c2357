/*
 * Setting entry of code, type and value, all strings.
 */
namespace BraraNor.ServiceModel
{
    public class Setting
    {
        public string code { get; set; }
        public string type { get; set; }
        public string value { get; set; }
    }
}
