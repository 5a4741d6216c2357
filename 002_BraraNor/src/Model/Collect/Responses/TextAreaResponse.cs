/*
 * Multi-line text response with a string value, tagged "textarea" by either constructor.
 */
namespace BraraNor.Model.Collect.Responses
{
    public class TextAreaResponse : FormResponse<string>
    {
        public TextAreaResponse()
        {
            InputControl = "textarea";
        }

        public TextAreaResponse(string elementId, string response)
            : base(elementId, response)
        {
            InputControl = "textarea";
        }
    }
}
