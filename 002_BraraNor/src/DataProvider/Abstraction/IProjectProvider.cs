/*
 * Defines data access for projects, adding a count of a project's segments and an array of its
 * inspector ids.
 */
using BraraNor.Model;
using System;

namespace BraraNor.DataProvider.Abstraction
{
    public interface IProjectProvider : IBaseProvider<Project>, IDisposable
    {
        int SelectSegmentCount(int projectId);
        int[] SelectInspectorIds(int projectId);
    }
}
