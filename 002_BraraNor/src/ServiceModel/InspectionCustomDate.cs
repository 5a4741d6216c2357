/*
 * Inspection custom value holding a date and time together with the code of its field.
 */
using System;

namespace BraraNor.ServiceModel
{
    public class InspectionCustomDate : InspectionCustomData
    {
        public DateTime dateTime { get; set; }

        public InspectionCustomDate(DateTime dateTime, string code)
        {
            this.dateTime = dateTime;
            this.code = code;
        }
    }
}
