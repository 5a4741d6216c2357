using System;

namespace BraraNor.Model
{
    /// <summary>
    /// One comment in the history of an open issue.
    /// </summary>
    public class IssueComment : Model
    {
        public int Id { get; set; }
        public int IssueIdFK { get; set; }
        public DateTime DateTime { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }
    }
}
