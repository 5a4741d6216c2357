/*
 * Abstract base for typed custom observation values, holding a code and a normalized
 * customDataType; subclasses pass their raw type name through AdjustCodeEnum.
 */
using System;

namespace BraraNor.ServiceModel
{
    public abstract class ObservationCustomData
    {
        public string code { get; set; }
        public string customDataType { get; set; }

        /// <summary>
        /// Upper-cases the input, then adds an underscore after each known word: customDataText1
        /// becomes CUSTOMDATATEXT1, then CUSTOMDATA_TEXT1, then CUSTOM_DATA_TEXT1, then
        /// CUSTOM_DATA_TEXT_1. Running it twice on the same value adds extra underscores, so apply
        /// it once per raw value. A null input throws on ToUpper. The parameter shadows the code
        /// property, which this method leaves unchanged.
        /// </summary>
        public string AdjustCodeEnum(string code)
        {
            code = code.ToUpper();
            code = code.Replace("DATA", "DATA_");
            code = code.Replace("CUSTOM", "CUSTOM_");
            code = code.Replace("TEXT", "TEXT_");
            code = code.Replace("DATE", "DATE_");
            code = code.Replace("NUMERIC", "NUMERIC_");

            return code;
        }
    }
}
