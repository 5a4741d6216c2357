/*
 * Single-select response whose string value is an option key, and which can be turned back into a
 * selected MultiSelectItem.
 */
using System.Linq;
using BraraNor.Model.Collect.Elements;
using BraraNor.ViewModel;

namespace BraraNor.Model.Collect.Responses
{
    public class SingleSelectListResponse : FormResponse<string>
    {
        public SingleSelectListResponse()
        {
            InputControl = "singleselect";
        }

        public SingleSelectListResponse(string elementId, string response)
            : base(elementId, response) 
        {
            InputControl = "singleselect";
        }

        /// <summary>
        /// Passes the response value as the item key, and the Value of the element's first option
        /// whose Key equals it as the second argument.
        /// </summary>
        public MultiSelectItem ToSelectedItem(SingleSelectListElement element)
        {
            return new MultiSelectItem(this.Value, element.Options.FirstOrDefault(o => o.Key == this.Value).Value, true, false, MultiSelectItemType.Generic);
        }
    }
}
