/*
 * Defines data access for segments, adding project-scoped queries for the segments' count, their
 * ids or the full objects.
 */
using BraraNor.Model;
using System;

namespace BraraNor.DataProvider.Abstraction
{
    public interface ISegmentProvider: IBaseProvider<Segment>, IDisposable
    {
        int SelectCountByProjectId(int projectId);
        int[] SelectIdsByProjectId(int projectId);
        Segment[] SelectByProjectId(int projectId);
    }
}
