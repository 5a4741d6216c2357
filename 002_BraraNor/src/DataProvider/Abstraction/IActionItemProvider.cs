using System;
using BraraNor.Model;

namespace BraraNor.DataProvider.Abstraction
{
    /// <summary>
    /// The action items assigned to the signed-in user.
    /// </summary>
    public interface IActionItemProvider : IBaseProvider<ActionItem>, IDisposable
    {
    }
}
