/*
 * Keeps Segment rows in a table keyed by Id, with a secondary index on projectIdFK. The
 * constructor registers the mapping and index before Initialize, so queries can rely on the index.
 * All three queries run the same index lookup, so the count and the id list load the full segment
 * rows first.
 */
using System.Linq;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;

namespace BraraNor.DataProvider
{
    /// <summary>
    /// Project segments under the server's ids, indexed by project.
    /// </summary>
    public sealed class SegmentProvider : BaseProvider<Segment>, ISegmentProvider
    {
        private const string ProjectIdIndex = "projectIdFK";

        public SegmentProvider()
        {
            LexInstance.Map<Segment>().Automap(i => i.Id, false)
                .WithIndex(ProjectIdIndex, i => i.projectIdFK);
            LexInstance.Initialize();
        }

        public int SelectCountByProjectId(int projectId)
        {
            return SelectByProjectId(projectId).Length;
        }

        public int[] SelectIdsByProjectId(int projectId)
        {
            return SelectByProjectId(projectId).Select(s => s.Id).ToArray();
        }

        public Segment[] SelectByProjectId(int projectId)
        {
            // A project with no segments gives an empty array, so the count is 0 and the id list
            // is empty.
            return Table.IndexQueryByKey(ProjectIdIndex, projectId).ToList().ToArray();
        }
    }
}
