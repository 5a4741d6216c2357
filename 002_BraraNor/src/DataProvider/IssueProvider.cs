/*
 * Stores open issues in a Lex.Db table keyed by the Id each issue arrives with. It answers the
 * issue list's queries: all ids, the hub list by date, modified and uncorrected issues, and the
 * distinct values for each filter. Every distinct list passes through the private Distinct helper,
 * which drops null and empty text, removes duplicates and sorts.
 */
using System.Collections.Generic;
using System.Linq;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;

namespace BraraNor.DataProvider
{
    /// <summary>
    /// Open issues under the server's ids. The distinct values feed the list's filter pickers,
    /// sorted and without empty values.
    /// </summary>
    public sealed class IssueProvider : BaseProvider<Issue>, IIssueProvider
    {
        public IssueProvider()
        {
            // Passing false to Automap means Ids are not generated, so issues keep the Id they are
            // saved with.
            LexInstance.Map<Issue>().Automap(i => i.Id, false);
            LexInstance.Initialize();
        }

        public IEnumerable<int> SelectAllIds()
        {
            return Table.Select(i => i.Id).ToArray();
        }

        public IEnumerable<string> SelectDistinctCategoryLabel()
        {
            return Distinct(Table.Select(i => i.CategoryLabel));
        }

        public IEnumerable<string> SelectDistinctContactName()
        {
            return Distinct(Table.Select(i => i.ContactName));
        }

        public IEnumerable<string> SelectDistinctContractorName()
        {
            return Distinct(Table.Select(i => i.ContractorName));
        }

        public IEnumerable<string> SelectDistinctInspectorName()
        {
            return Distinct(Table.Select(i => i.InspectorName));
        }

        public IEnumerable<string> SelectDistinctProjectValues()
        {
            return Distinct(Table.Select(i => i.ProjectTitle));
        }

        public IEnumerable<string> SelectDistinctSecondaryInspectorName()
        {
            // An issue can hold several secondary inspector names, and SelectMany flattens them,
            // treating null as no names. For example, ["B","A"] and null give A, B.
            return Distinct(Table.SelectMany(i => i.SecondaryInspectorName ?? new string[0]));
        }

        public string[] SelectDistinctSeverityValues()
        {
            // Unlike the other distinct queries, this one returns the array type directly.
            return Distinct(Table.Select(i => i.SeverityValue));
        }

        public IEnumerable<string> SelectDistinctSubcategoryLabel()
        {
            return Distinct(Table.Select(i => i.SubCategoryLabel));
        }

        /// <summary>
        /// Every issue, newest inspection first.
        /// </summary>
        public IEnumerable<Issue> SelectHubIssues()
        {
            // OrderByDescending is stable, so issues with the same InspectionDate keep table
            // order.
            return Table.OrderByDescending(i => i.InspectionDate).ToArray();
        }

        public int SelectModifiedIssueCount()
        {
            return Table.Count(i => i.IsModified);
        }

        public IEnumerable<Issue> SelectModifiedIssues()
        {
            return Table.Where(i => i.IsModified).ToArray();
        }

        public IEnumerable<Issue> SelectUncorrectedIssues()
        {
            return Table.Where(i => !i.IsCorrected).ToArray();
        }

        private static string[] Distinct(IEnumerable<string> values)
        {
            // Distinct compares case-sensitively, so "Abc" and "abc" both stay, and OrderBy sorts
            // by the current culture's string order. For example, {"b", null, "", "a", "b"} gives
            // {"a", "b"}.
            return values.Where(v => !string.IsNullOrEmpty(v)).Distinct().OrderBy(v => v).ToArray();
        }
    }
}
