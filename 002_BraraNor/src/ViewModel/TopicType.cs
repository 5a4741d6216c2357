/*
 * Lists four topics: inspections, open issues, incidents and sync.
 */
namespace BraraNor.ViewModel
{
    public enum TopicType
    {
        INSPECTIONS,
        OPEN_ISSUES,
        INCIDENTS,
        SYNC
    }
}
