/*
 * Multi-select list response whose value is the array of chosen option strings, tagged
 * "multiselect" by both constructors.
 */
namespace BraraNor.Model.Collect.Responses
{
    public class MultiSelectListResponse : FormResponse<string[]>
    {
        public MultiSelectListResponse()
        {
            InputControl = "multiselect";
        }

        public MultiSelectListResponse(string elementId, string[] response)
            : base(elementId, response)
        {
            InputControl = "multiselect";
        }
    }
}
