/*
 * Holds the fields open issues can be sorted by, and a separate ascending or descending direction.
 */
namespace BraraNor.Model
{
    public enum OpenIssuesSortFieldType
    {
        /// <summary>
        /// Date sorting has its own ascending and descending members, apart from
        /// OpenIssuesSortFieldDirection.
        /// </summary>
        Project,
        Segment,
        DateAscending,
        DateDescending,
        Company,
        Contact,
        Inspector
    }

    public enum OpenIssuesSortFieldDirection
    {
        Ascending,
        Descending
    }
}
