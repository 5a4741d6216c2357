/*
 * Custom date value. The constructor stores the date and normalizes the type name, and leaves code
 * unset.
 */
using System;

namespace BraraNor.ServiceModel
{
    public class ObservationCustomDate : ObservationCustomData
    {
        public DateTime dateTime { get; set; }

        public ObservationCustomDate(DateTime dateTime, string customDataType)
        {
            this.dateTime = dateTime;
            this.customDataType = AdjustCodeEnum(customDataType);
        }
    }
}
