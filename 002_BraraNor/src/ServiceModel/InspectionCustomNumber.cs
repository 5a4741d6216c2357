/*
 * Numeric custom value; the float passed in is widened to Double, so stored values keep only float
 * precision.
 */
using System;

namespace BraraNor.ServiceModel
{
    public class InspectionCustomNumber : InspectionCustomData
    {
        public Double number { get; set; }

        public InspectionCustomNumber(float number, string code)
        {
            this.number = number;
            this.code = code;
        }
    }
}
