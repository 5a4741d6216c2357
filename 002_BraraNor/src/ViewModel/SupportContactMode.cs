/*
 * Lists two support contact reasons: reporting an issue or giving feedback.
 */
namespace BraraNor.ViewModel
{
    public enum SupportContactMode
    {
        Issue,
        Feedback
    }
}
