using System;
using BraraNor.Model;

namespace BraraNor.DataProvider.Abstraction
{
    /// <summary>
    /// Assignees of action items and their progress; a progress changed on this device waits here
    /// until it is sent.
    /// </summary>
    public interface IActionItemAssigneeProvider : IBaseProvider<ActionItemAssignee>, IDisposable
    {
        ActionItemAssignee[] SelectByActionItemId(int actionItemId);

        /// <summary>
        /// The assignees whose progress was changed and not yet sent.
        /// </summary>
        ActionItemAssignee[] SelectChanged();

        int SelectChangedCount();
    }
}
