/*
 * Single-select string response retagged as "rating" after the base constructor has set
 * "singleselect".
 */
namespace BraraNor.Model.Collect.Responses
{
    public class RatingResponse : SingleSelectListResponse
    {
        public RatingResponse()
        {
            InputControl = "rating";
        }

        public RatingResponse(string elementId, string value) : base(elementId, value)
        {
            InputControl = "rating";
        }
    }
}
