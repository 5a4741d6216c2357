/*
 * Pairs a sort field with a sort direction for ordering open issues.
 */
using System;
namespace BraraNor.Model
{
    public class OpenIssuesSortField
    {

        public OpenIssuesSortFieldType Field { get; set; }
        public OpenIssuesSortFieldDirection Direction { get; set; }

        public override string ToString()
        {
            // Renders as "Field (Direction)" using each enum member's name.
            return String.Format("{0} ({1})", Field.ToString(), Direction.ToString());
        }

    }

}
