using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using BraraNor.Services;

namespace BraraNor.DataProvider
{
    /// <summary>
    /// The user's projects under the server's ids.
    /// </summary>
    public sealed class ProjectProvider : BaseProvider<Project>, IProjectProvider
    {
        public ProjectProvider()
        {
            LexInstance.Map<Project>().Automap(i => i.Id, false);
            LexInstance.Initialize();
        }

        public int SelectSegmentCount(int projectId)
        {
            using (var segmentDb = ServiceLocator.Current.Get<ISegmentProvider>(true))
            {
                return segmentDb.SelectCountByProjectId(projectId);
            }
        }

        /// <summary>
        /// Empty when the project is unknown or has no inspectors.
        /// </summary>
        public int[] SelectInspectorIds(int projectId)
        {
            return SelectById(projectId)?.inspectorContactFK ?? new int[0];
        }
    }
}
