/*
 * Single-line text response with a string value, tagged "text" by either constructor.
 */
namespace BraraNor.Model.Collect.Responses
{
    public class TextResponse : FormResponse<string>
    {
        public TextResponse()
        {
            InputControl = "text";
        }

        public TextResponse(string elementId, string response)
            : base(elementId, response)
        {
            InputControl = "text";
        }
    }
}
