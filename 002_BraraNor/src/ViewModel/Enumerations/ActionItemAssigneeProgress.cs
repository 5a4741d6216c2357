/*
 * Lists an action item assignee's progress: not started, in progress, or done.
 */
namespace BraraNor.ViewModel.Enumerations
{
    public enum ActionItemAssigneeProgress
    {
        NOT_STARTED,
        IN_PROGRESS,
        DONE,
    }
}
