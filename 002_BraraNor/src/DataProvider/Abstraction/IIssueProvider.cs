/*
 * Defines data access for issues. It adds distinct-value lists for the names, labels, projects and
 * severities linked to issues, and queries for hub, modified and uncorrected issues.
 */
using BraraNor.Model;
using System;
using System.Collections.Generic;

namespace BraraNor.DataProvider.Abstraction
{
    public interface IIssueProvider : IBaseProvider<Issue>, IDisposable
    {
        IEnumerable<int> SelectAllIds();

        IEnumerable<string> SelectDistinctCategoryLabel();

        IEnumerable<string> SelectDistinctContactName();

        IEnumerable<string> SelectDistinctContractorName();

        IEnumerable<string> SelectDistinctInspectorName();

        IEnumerable<string> SelectDistinctProjectValues();

        IEnumerable<string> SelectDistinctSecondaryInspectorName();

        /// <summary>
        /// Severity values come back as a string array, while the other distinct lists are
        /// IEnumerable of string.
        /// </summary>
        string[] SelectDistinctSeverityValues();

        IEnumerable<string> SelectDistinctSubcategoryLabel();

        IEnumerable<Issue> SelectHubIssues();

        /// <summary>
        /// Pairs with SelectModifiedIssues: this returns only the count, the other the issues
        /// themselves.
        /// </summary>
        int SelectModifiedIssueCount();

        IEnumerable<Issue> SelectModifiedIssues();

        IEnumerable<Issue> SelectUncorrectedIssues();
    }
}
