/*
 * Holds the status string that marks a form as complete: "COMPLETED".
 */
namespace BraraNor.Model.Collect
{
    public static class FormStatus
    {
        public const string Complete = "COMPLETED";
    }
}
