/*
 * Custom numeric value. The float argument widens to double, so 0.1f is stored as about
 * 0.100000001490116.
 */
namespace BraraNor.ServiceModel
{
    public class ObservationCustomNumber : ObservationCustomData
    {
        public double number { get; set; }

        public ObservationCustomNumber(float number, string customDataType)
        {
            this.number = number;
            this.customDataType = AdjustCodeEnum(customDataType);
        }
    }
}
