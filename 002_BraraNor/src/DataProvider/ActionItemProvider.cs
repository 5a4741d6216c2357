/*
 * Stores action items keyed by their Id without generating keys, so each row keeps the id it was
 * saved with; mapping precedes Initialize.
 */
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;

namespace BraraNor.DataProvider
{
    /// <summary>
    /// Action items under the server's ids.
    /// </summary>
    public sealed class ActionItemProvider : BaseProvider<ActionItem>, IActionItemProvider
    {
        public ActionItemProvider()
        {
            LexInstance.Map<ActionItem>().Automap(i => i.Id, false);
            LexInstance.Initialize();
        }
    }
}
