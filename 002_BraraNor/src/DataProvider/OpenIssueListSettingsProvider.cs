using Lex.Db;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;

namespace BraraNor.DataProvider
{
    /// <summary>
    /// Holds the open issue list settings, keyed by Id.
    /// </summary>
    public sealed class OpenIssueListSettingsProvider : BaseProvider<OpenIssueListSettings>, IOpenIssueListSettingsProvider
    {
        /// <summary>
        /// The mapping has to be declared before Initialize opens the table.
        /// </summary>
        public OpenIssueListSettingsProvider()
        {
            // Add a map for the OpenIssueListSettings class.
            LexInstance.Map<OpenIssueListSettings>()

                       // Add a map for the Id entry of type int,
                       // declare that Id serves as the primary key of the OpenIssueListSettings class.
                       .Automap(i => i.Id, true);

            // initialize the database.
            LexInstance.Initialize();
        }
    }
}
