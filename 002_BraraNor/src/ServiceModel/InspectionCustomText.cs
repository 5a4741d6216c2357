/*
 * Text custom value for an inspection, stored with the code of its field.
 */
namespace BraraNor.ServiceModel
{
    public class InspectionCustomText : InspectionCustomData
    {
        public string text { get; set; }

        public InspectionCustomText(string text, string code)
        {
            this.text = text;
            this.code = code;
        }
    }
}
