/*
 * Custom text value. The constructor normalizes the type name through AdjustCodeEnum, stores the
 * text unchanged and leaves code unset.
 */
using Newtonsoft.Json;

namespace BraraNor.ServiceModel
{
    public class ObservationCustomText : ObservationCustomData
    {
        public string text { get; set; }

        public ObservationCustomText(string text, string customDataType)
        {
            this.customDataType = AdjustCodeEnum(customDataType);
            this.text = text;
        }
    }
}
