/*
 * Stores action item assignees in a Lex.Db table keyed by Id. A second index on ActionItemId lets
 * lookups by action item go through the index instead of a scan. The changed queries scan for rows
 * flagged Changed.
 */
using System.Linq;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;

namespace BraraNor.DataProvider
{
    /// <summary>
    /// Assignee rows under local keys, indexed by action item.
    /// </summary>
    public sealed class ActionItemAssigneeProvider : BaseProvider<ActionItemAssignee>, IActionItemAssigneeProvider
    {
        private const string ActionItemIdIndex = "ActionItemId";

        public ActionItemAssigneeProvider()
        {
            // Passing true to Automap makes Lex.Db generate the Id on save. The index is declared
            // while mapping, before Initialize is called.
            LexInstance.Map<ActionItemAssignee>().Automap(i => i.Id, true)
                .WithIndex(ActionItemIdIndex, i => i.ActionItemId);
            LexInstance.Initialize();
        }

        public ActionItemAssignee[] SelectByActionItemId(int actionItemId)
        {
            // IndexQueryByKey builds a query that ToList runs; an action item with no assignees
            // gives an empty array.
            return Table.IndexQueryByKey(ActionItemIdIndex, actionItemId).ToList().ToArray();
        }

        public ActionItemAssignee[] SelectChanged()
        {
            // Changed has no index, so this method and the count below scan the whole table.
            return Table.Where(a => a.Changed).ToArray();
        }

        public int SelectChangedCount()
        {
            return Table.Count(a => a.Changed);
        }
    }
}
