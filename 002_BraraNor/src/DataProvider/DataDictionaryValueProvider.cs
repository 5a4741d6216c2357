/*
 * Looks up data dictionary values stored in Lex.Db by value code, category code and inspection
 * type code. The constructor registers three secondary indexes, and the query methods must reuse
 * those index names. The two inspection-type-aware SelectBy overloads resolve an InspectionType
 * through IInspectionTypeProvider. They then climb its ParentType chain until some rows are tagged
 * with that level's code, and can fall back to rows that have no inspection type.
 * SelectExactMatchId instead requires all three codes to match exactly.
 */
using System.Collections.Generic;
using System.Linq;
using Lex.Db;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using BraraNor.Services;

namespace BraraNor.DataProvider
{
    public sealed class DataDictionaryValueProvider : BaseProvider<DataDictionaryValue>, IDataDictionaryValueProvider
    {
        /// <summary>
        /// These are public code constants for callers; nothing in this class reads them.
        /// </summary>
        public const string code_antecedent = "SAFETY_ANTECEDENT";
        public const string code_action_taken = "SAFETY_ACTION_TAKEN";
        public const string code_action_required = "SAFETY_ACTION_REQUIRED";
        public const string code_corrected_by = "SAFETY_CORRECTED_BY";
        public const string code_assigned_to = "SAFETY_ASSIGNED_TO";
        public const string code_severity = "SEVERITY";
        public const string CODE_STATUS_CODE = "INCIDENT_STATUS";
        public const string CODE_INCIDENT_TYPE = "INCIDENT_TYPE";
        public const string CODE_INSURANCE_TYPE = "INCIDENT_INSURANCE_TYPE";
        public const string CODE_INJURY_CAUSE = "INCIDENT_CAUSE_OF_INJURY";
        public const string CODE_INJURY_TYPE = "INCIDENT_INJURY_TYPE";
        public const string CODE_BODY_PARTS_AFFECTED = "INCIDENT_BODY_PART_AFFECTED";
        public const string CODE_MOST_SERIOUS_OUTCOME = "MOST_SERIOUS_OUTCOME";
        public const string CODE_OSHA_TYPE = "INCIDENT_OSHA_INJURY_TYPE";
        public const string CODE_ACTION_ITEMS_PROGRESS = "ACTION_ITEMS_PROGRESS";

        /// <summary>
        /// The index names are kept in fields so that the constructor mapping and the
        /// IndexQueryByKey calls use the same string.
        /// </summary>
        private readonly string idxDataDictionaryValue_Code_CategoryCode = "idxDataDictionaryValue_Code_CategoryCode";
        private readonly string idxDataDictionaryValue_CategoryCode = "idxDataDictionaryValue_CategoryCode";

        public DataDictionaryValueProvider()
        {
            LexInstance.Map<DataDictionaryValue>().Automap(i => i.Id, true);
            // The single "code" index is the one SelectExactMatchId queries.
            LexInstance.Map<DataDictionaryValue>().WithIndex("code", i => i.Code);
            LexInstance.Map<DataDictionaryValue>().WithIndex(idxDataDictionaryValue_CategoryCode, i => i.CategoryCode);
            // This composite index is keyed by (Code, CategoryCode) and is queried with both keys
            // in SelectBy(valueCode, categoryCode, ...).
            LexInstance.Map<DataDictionaryValue>().WithIndex(idxDataDictionaryValue_Code_CategoryCode, i => i.Code, i => i.CategoryCode);
            LexInstance.Initialize();
        }

        public int? SelectExactMatchId(string valueCode, string categoryCode, string inspectionTypeCode)
        {
            // Because && binds tighter than ||, each clause reduces to plain equality: null
            // matches only null, and an empty string does not match null. For example, a null
            // categoryCode keeps rows whose CategoryCode is null, while "" keeps only rows whose
            // CategoryCode is "".
            var items = Table.IndexQuery<string>("code").Where(i => i.Equals(valueCode)).ToList()
                    .Where(v => (categoryCode == null && v.CategoryCode == null || v.CategoryCode == categoryCode) &&
                           (inspectionTypeCode == null && v.InspectionTypeCode == null || v.InspectionTypeCode == inspectionTypeCode))
                    .Select(v => v.Id);
            // The method returns the Id of the first surviving row, or null when no row matches.
            if (items.Count() > 0)
            {
                return items.First();
            }
            return null;
        }

        public List<DataDictionaryValue> SelectByIds(List<int> ids)
        {
            return Table.LoadByKeys(ids).ToList();
        }

        public List<DataDictionaryValue> SelectBy(string categoryCode)
        {
            // This scans every row instead of using the category index, and it ignores
            // InspectionTypeCode, so values of all inspection types are mixed together.
            return Table.LoadAll().Where(v => v.CategoryCode == categoryCode).OrderBy(v => v.DisplayOrder).ToList();
        }

        public DataDictionaryValue[] SelectBy(string categoryCode, string inspectionTypeCode, bool searchEntireInspectionTypeHierarchy = true)
        {
            using (var typeDatabase = ServiceLocator.Current.Get<IInspectionTypeProvider>())
            {
                DataDictionaryValue[] all = new DataDictionaryValue[] {};
                // SelectByCode ignores case but returns null for an unknown code, which skips the
                // loop and goes straight to the untyped fallback.
                var inspectionType = typeDatabase.SelectByCode(inspectionTypeCode);
                // The loop walks from the requested type up through ParentType until some level
                // has values tagged with that level's code. For example, if type B has parent A
                // and no B values exist, the first pass finds nothing, inspectionType becomes A,
                // and A's values are returned.
                while (all.Length == 0 && inspectionType != null)
                {
                    all = Table.IndexQueryByKey<string>(idxDataDictionaryValue_CategoryCode, categoryCode).ToList()
                        .Where(v => inspectionType.code == v.InspectionTypeCode).OrderBy(v => v.DisplayOrder).ThenBy(v => v.Label).ToArray();
                    if (all.Length == 0)
                    {
                        // A null parentId ends the walk by clearing inspectionType, which is the
                        // loop's other exit.
                        if (inspectionType.parentId != null)
                        {
                            inspectionType = inspectionType.ParentType;
                        }
                        else
                        {
                            inspectionType = null;
                        }
                    }
                }
                // The flag only decides whether rows with a null or empty InspectionTypeCode are
                // used after no level of the chain matched; otherwise an empty array is returned.
                if (all.Length == 0 && searchEntireInspectionTypeHierarchy)
                {
                    all = Table.IndexQueryByKey<string>(idxDataDictionaryValue_CategoryCode, categoryCode).ToList()
                        .Where(v => v.InspectionTypeCode == null || v.InspectionTypeCode.Length == 0)
                        .OrderBy(v => v.DisplayOrder).ThenBy(v => v.Label)
                        .ToArray();
                }
                return all;
            }
        }

        public DataDictionaryValue SelectBy(string valueCode, string categoryCode, string inspectionTypeCode, bool checkNullInspTypeIfNoMatches = true)
        {
            DataDictionaryValue[] matches = new DataDictionaryValue[] { };
            InspectionType inspectionType = null;
            // The type provider is used only to resolve the starting type and is disposed as soon
            // as that is done.
            using (var typeDatabase = ServiceLocator.Current.Get<IInspectionTypeProvider>())
            {
                 // A null inspectionTypeCode skips the parent walk entirely and goes to the
                 // untyped fallback.
                 inspectionType = inspectionTypeCode != null ? typeDatabase.SelectByCode(inspectionTypeCode): null;
            }
            while (matches.Length == 0 && inspectionType != null)
            {
                // The same (valueCode, categoryCode) rows are fetched at every level; only the
                // InspectionTypeCode filter changes as the walk climbs.
                var temp = Table.IndexQueryByKey<string, string>(idxDataDictionaryValue_Code_CategoryCode, valueCode, categoryCode).ToList();
                if (temp.Count > 0)
                {
                    matches = temp.Where(v => v.InspectionTypeCode == inspectionType.code).ToArray();
                }
                if (matches.Length == 0)
                {
                    if (inspectionType.parentId != null)
                    {
                        inspectionType = inspectionType.ParentType;
                    }
                    else
                    {
                        inspectionType = null;
                    }
                }
            }
            if (matches.Length == 0)
            {
                if (checkNullInspTypeIfNoMatches)
                {
                    // The fallback accepts rows whose InspectionTypeCode is null or empty; when
                    // checkNullInspTypeIfNoMatches is false, a miss on the chain returns null
                    // instead.
                    matches = Table.IndexQueryByKey<string, string>(idxDataDictionaryValue_Code_CategoryCode, valueCode, categoryCode).ToList()
                        .Where(v => v.InspectionTypeCode == null || v.InspectionTypeCode == string.Empty).ToArray();
                    if (matches.Length == 0)
                    {
                        return null;
                    }
                    else
                        return matches.First();
                }
                else
                    return null;
            }
            // When several rows match at the same level, the first one wins.
            return matches.First();
        }
    }
}
