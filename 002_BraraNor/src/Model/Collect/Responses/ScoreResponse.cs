/*
 * Score response storing its value as a string, tagged "score" by either constructor.
 */
namespace BraraNor.Model.Collect.Responses
{
    public class ScoreResponse : FormResponse<string>
    {
        public ScoreResponse()
        {
            InputControl = "score";
        }

        public ScoreResponse(string elementId, string response)
            : base(elementId, response) 
        {
            InputControl = "score";
        }
    }
}
