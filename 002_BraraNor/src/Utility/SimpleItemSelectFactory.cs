using System;
using System.Collections.Generic;
using System.Linq;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using BraraNor.Services.Abstraction;
using BraraNor.ViewModel;

namespace BraraNor.Utility
{
    /// <summary>
    /// Builds the rows of the single-choice picker for an item type. The open-issue filters offer
    /// the distinct values of the stored issues; the sort picker offers the sort fields by name.
    /// Item types no caller in the build asks for yet throw NotSupportedException.
    /// </summary>
    public static class SimpleItemSelectFactory
    {
        /// <summary>
        /// The sort fields in the picker's words; OpenIssueListSettings.StringToEnum reads them back.
        /// </summary>
        private static readonly string[] IssueSortFields = { "Project", "Segment", "Company", "Contact", "Inspector", "Date Ascending", "Date Descending" };

        public static List<MultiSelectItem> GetItems(IServiceLocator serviceLocator, string itemType, string parentItemId, string secondaryItemId)
        {
            if (itemType == "IssueSort")
            {
                return ToItems(IssueSortFields);
            }

            // A data dictionary category (parent) for an inspection type (secondary), in display
            // order; the row's identifier is the value's id.
            if (itemType == "DDValue")
            {
                using (var db = serviceLocator.Get<IDataDictionaryValueProvider>(true))
                {
                    return db.SelectBy(parentItemId, secondaryItemId).OrderBy(v => v.DisplayOrder)
                        .Select(v => new MultiSelectItem(v.Id, v.Label)).ToList();
                }
            }

            // Every contact on the phone, by local id.
            if (itemType == "AllPossibleContacts" && parentItemId == null)
            {
                using (var db = serviceLocator.Get<IContactProvider>(true))
                {
                    return db.SelectAll().OrderBy(c => c.FullName).Select(c => c.ToMultiSelectItem(false)).ToList();
                }
            }

            // The inspection header: the projects on the phone, and a project's segments and
            // inspectors (none before a project is chosen); identifiers are ids.
            if (itemType == "Project")
            {
                using (var db = serviceLocator.Get<IProjectProvider>(true))
                {
                    return db.SelectAll().OrderBy(p => p.title).Select(p => p.ToMultiSelectItem()).ToList();
                }
            }
            if (itemType == "Segment")
            {
                using (var db = serviceLocator.Get<ISegmentProvider>(true))
                {
                    return db.SelectByProjectId(int.Parse(parentItemId)).OrderBy(s => s.name).Select(s => new MultiSelectItem(s.Id, s.name)).ToList();
                }
            }
            if (itemType == "Inspector")
            {
                using (var db = serviceLocator.Get<IProjectProvider>(true))
                {
                    var project = db.SelectById(int.Parse(parentItemId));
                    return project == null ? new List<MultiSelectItem>()
                        : project.Inspectors.OrderBy(c => c.FullName).Select(c => c.ToMultiSelectItem(false)).ToList();
                }
            }

            // The JHA/PTT entity selects: a project's contractors or contacts, or every contractor;
            // identifiers are server ids, which the forms send.
            if (itemType == "JHA_Contractor" || itemType == "JHA_Contact")
            {
                using (var db = serviceLocator.Get<IProjectProvider>(true))
                {
                    var project = db.SelectById(int.Parse(parentItemId));
                    var items = project == null ? new MultiSelectItem[0] : itemType == "JHA_Contact"
                        ? project.ObservableContacts.Where(c => c.ServerId.HasValue).OrderBy(c => c.FullName).Select(c => c.ToMultiSelectItem(true)).ToArray()
                        : project.ObservableCompanies.Where(c => c.ServerId.HasValue).OrderBy(c => c.Name).Select(c => c.ToMultiSelectItem(true)).ToArray();
                    return items.ToList();
                }
            }
            if (itemType == "AllPossibleCompanies")
            {
                using (var db = serviceLocator.Get<ICompanyProvider>(true))
                {
                    return db.SelectAll().Where(c => c.ServerId.HasValue).OrderBy(c => c.Name).Select(c => c.ToMultiSelectItem(true)).ToList();
                }
            }

            using (var db = serviceLocator.Get<IIssueProvider>(true))
            {
                switch (itemType)
                {
                    case "IssueFilterSeverity": return ToItems(db.SelectDistinctSeverityValues());
                    case "IssueFilterProject": return ToItems(db.SelectDistinctProjectValues());
                    case "IssueFilterCompany": return ToItems(db.SelectDistinctContractorName());
                    case "IssueFilterContact": return ToItems(db.SelectDistinctContactName());
                    case "IssueFilterCategory": return ToItems(db.SelectDistinctCategoryLabel());
                    case "IssueFilterSubcategory": return ToItems(db.SelectDistinctSubcategoryLabel());
                    case "IssueFilterInspector": return ToItems(db.SelectDistinctInspectorName());
                    case "IssueFilterSecondaryInspector": return ToItems(db.SelectDistinctSecondaryInspectorName());
                    default: throw new NotSupportedException("No picker items for " + itemType);
                }
            }
        }

        /// <summary>
        /// A text value is both the row's identifier and its display value, so the picker can
        /// preselect the current filter by its text.
        /// </summary>
        private static List<MultiSelectItem> ToItems(IEnumerable<string> values)
        {
            return values.Where(v => !string.IsNullOrEmpty(v)).Select(v => new MultiSelectItem(v, v)).ToList();
        }
    }
}
