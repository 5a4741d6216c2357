using System;
using BraraNor.Model;

namespace BraraNor.DataProvider.Abstraction
{
    /// <summary>
    /// The stored open issue list settings.
    /// </summary>
    public interface IOpenIssueListSettingsProvider : IBaseProvider<OpenIssueListSettings>, IDisposable
    {
    }
}
