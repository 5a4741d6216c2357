/*
 * Holds the string codes for form input controls, matched against the InputControl string on form
 * elements and responses. Values are lower-case, and two selection controls have snt_-prefixed
 * codes distinct from the generic select codes.
 */
using System;

namespace BraraNor.Model.Collect
{
    public static class InputControlType
    {
        public const string Rating = "rating";

        public const string Date = "date";

        public const string DateTime = "dateandtime";

        public const string Time = "time";

        /// <summary>
        /// The GarnoTec select codes use the snt_ prefix.
        /// </summary>
        public const string GarnoTecSelect = "snt_select";

        public const string GarnoTecMultiSelect = "snt_multi_select";

        public const string MultiSelect = "multiselect";

        public const string SingleSelect = "singleselect";

        public const string Text = "text";

        public const string TextArea = "textarea";

        public const string Score = "score";
    }
}
