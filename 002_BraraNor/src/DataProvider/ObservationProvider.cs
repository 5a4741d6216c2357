/*
 * Answers observation queries for inspections. It registers the Observation mapping (Id key plus
 * an inspectionId index) on the Lex.Db instance, then runs LINQ filters over Table, mostly summing
 * each observation's Count field rather than counting rows. An observation is safe when it has no
 * unsafe-details link and unsafe otherwise; some methods read the link directly, others resolve it
 * through an IUnsafeDetailsProvider. Category queries use CategoryProvider to reach subcategories
 * or a parent category's inspection type. Providers fetched from ServiceLocator sit in using
 * blocks, and each query is summed or materialized before its block ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lex.Db;
using BraraNor.DataProvider.Abstraction;
using BraraNor.DataProvider.ResultSets;
using BraraNor.Model;
using BraraNor.Services;

namespace BraraNor.DataProvider
{
    public sealed class ObservationProvider : BaseProvider<Observation>, IObservationProvider
    {
        /// <summary>
        /// Both maps are set up before LexInstance.Initialize runs, as Lex.Db takes the table
        /// layout from the maps present when the instance is initialized.
        /// </summary>
        public ObservationProvider()
        {
            // Add a map for the Observation class.
            LexInstance.Map<Observation>()

                       // Add a map for the Id entry of type int,
                       // declare that Id serves as the primary key of the Observation class.
                       .Automap(i => i.Id, true);

            // Adds an index to the Observation,
            // based on the "InspectionIdFK" member.  Stores values of type int in this index.
            LexInstance.Map<Observation>()
                       .WithIndex("inspectionId", i => i.InspectionIdFK);

            // initialize the database.
            LexInstance.Initialize();
        }

        /// <summary>
        /// Selects number of safe observations for a given category.
        /// </summary>
        /// <param name="categoryId"></param>
        /// <param name="inspectionId"></param>
        /// <returns></returns>
        public int SelectSafeCountByCategory(int categoryId, int inspectionId)
        {
            // Safe means UnsafeDetailsIdFK has no value; matching observations with Count 3 and 4
            // give 7, and no match gives 0.
            var counts = from o in Table
                         where o.CategoryIdFK == categoryId && !o.UnsafeDetailsIdFK.HasValue
                         select o.Count;

            // Enumerable.Sum over int is checked, so a total beyond int.MaxValue throws
            // OverflowException instead of wrapping.
            return counts.Sum();
        }

        /// <summary>
        /// Selects number of unsafe observations for a given category.
        /// </summary>
        /// <param name="categoryId"></param>
        /// <param name="inspectionId"></param>
        /// <returns></returns>
        public int SelectUnsafeCountByCategory(int categoryId, int inspectionId)
        {
            // Mirror of the safe query: only observations with an UnsafeDetailsIdFK are summed, so
            // the two methods split a category's total Count between them.
            var counts = from o in Table
                         where o.CategoryIdFK == categoryId && o.UnsafeDetailsIdFK != null
                         select o.Count;

            return counts.Sum();
        }

        public int SelectUnsafeCount(CategoryProvider categoryDb, IUnsafeDetailsProvider unsafeDb, int inspectionId, int? inspectionTypeId = null)
        {
            // With an inspection type, each observation's category is resolved to its parent
            // through categoryDb and the parent's InspectionTypeIdFK must match; without one,
            // every observation of the inspection is considered.
            if (inspectionTypeId != null)
            {
                // Unsafe is decided by what UnsafeDetailsIdFKFromDb returns for unsafeDb, not by
                // reading UnsafeDetailsIdFK directly as SelectUnsafeCountByCategory does.
                var counts = from o in Table
                             where o.InspectionIdFK == inspectionId
                                   && o.CategoryFromDb(categoryDb).ParentCategoryFromDb(categoryDb).InspectionTypeIdFK == inspectionTypeId
                                   && o.UnsafeDetailsIdFKFromDb(unsafeDb) != null
                             select o.Count;
                return counts.Sum();
            }
            else
            {
                var counts = from o in Table
                             where o.InspectionIdFK == inspectionId && o.UnsafeDetailsIdFKFromDb(unsafeDb) != null
                             select o.Count;
                return counts.Sum();
            }
        }

        public int SelectSafeCount(CategoryProvider categoryDb, IUnsafeDetailsProvider unsafeDb, int inspectionId, int? inspectionTypeId = null)
        {
            if (inspectionTypeId != null)
            {
                // Same filters as SelectUnsafeCount with the null test inverted; the matches are
                // copied into an array and their Count values summed afterwards.
                var observations = (from o in Table
                                    where o.InspectionIdFK == inspectionId
                                          && o.CategoryFromDb(categoryDb).ParentCategoryFromDb(categoryDb).InspectionTypeIdFK == inspectionTypeId
                                          && o.UnsafeDetailsIdFKFromDb(unsafeDb) == null
                                    select o)
                                    .ToArray();
                return observations.Sum(o => o.Count);
            }
            else
            {
                var observations = (from o in Table
                                    where o.InspectionIdFK == inspectionId && o.UnsafeDetailsIdFKFromDb(unsafeDb) == null
                                    select o).ToArray();
                return observations.Sum(o => o.Count);
            }
        }

        /// <summary>
        /// Sums Count for observations with a comment in the given inspection and inspection type;
        /// null and empty Comments are both excluded.
        /// </summary>
        public int SelectCommentsCount(CategoryProvider categoryDb, int inspectionId, int inspectionTypeId)
        {
            var counts = from o in Table
                         where o.InspectionIdFK == inspectionId && o.CategoryFromDb(categoryDb).ParentCategoryFromDb(categoryDb).InspectionTypeIdFK == inspectionTypeId
                               && !string.IsNullOrEmpty(o.Comments)
                         select o.Count;
            return counts.Sum();
        }

        /// <summary>
        /// Selects observations based on a given category.
        /// </summary>
        /// <param name="categoryId"></param>
        public IEnumerable<Observation> SelectByCategoryId(int categoryId)
        {
            // Returns a deferred query, so the filter runs again each time the caller enumerates
            // the result.
            return Table.Where(i => i.CategoryIdFK.Equals(categoryId));
        }

        /// <summary>
        /// Selects observations based on a given inspection.
        /// </summary>
        /// <param name="inspectionId"></param>
        public IEnumerable<Observation> SelectByInspectionId(int inspectionId)
        {
            return Table.Where(o => o.InspectionIdFK.Equals(inspectionId));
        }

        /// <summary>
        /// Select the observation count for a given inspection.
        /// </summary>
        /// <param name="inspectionId"></param>
        /// <returns></returns>
        public int SelectCountByInspectionId(int inspectionId)
        {
            var obsArray = from o in Table
                           where o.InspectionIdFK == inspectionId
                           select o.Count;

            return obsArray.Sum();
        }

        /// <summary>
        /// Subcategories are categories whose ParentId equals categoryId. Observations in any of
        /// them with no UnsafeDetails are summed: categories 11 and 12 under 10 holding safe Counts
        /// 2 and 5 give 7.
        /// </summary>
        public int SelectSafeCountByCategoryIDAndInspectionTypeID(int inspectionTypeId, int categoryId)
        {
            using (var cat = (CategoryProvider)ServiceLocator.Current.Get<ICategoryProvider>(true))
            {
                // Top-level categories are skipped by the HasValue test, and the ids are copied
                // into a list while cat is still open.
                List<int> subCatIds = cat.Table.Where(c => c.ParentId.HasValue && c.ParentId.Equals(categoryId))
                                                .Select(c => c.Id)
                                                .ToList();

                var obsArray = from o in Table
                               where subCatIds.Contains(o.CategoryIdFK) && o.UnsafeDetails == null
                               select o.Count;

                return obsArray.Sum();
            }
        }

        public int SelectUnSafeCountByCategoryIDAndInspectionTypeID(int inspectionTypeId, int categoryId)
        {
            using (var cat = (CategoryProvider)ServiceLocator.Current.Get<ICategoryProvider>(true))
            {
                // subCatIds stays a deferred query, so Contains re-filters the category table for
                // each observation; Sum still runs inside the block, before cat is disposed.
                IEnumerable<int> subCatIds = cat.Table.Where(c => c.ParentId.HasValue && c.ParentId.Equals(categoryId))
                                                .Select(c => c.Id);

                var obsArray = from o in Table
                               where subCatIds.Contains(o.CategoryIdFK) && o.UnsafeDetails != null
                               select o.Count;

                return obsArray.Sum();
            }
        }

        /// <summary>
        /// Select observations based on category id and optional criteria parameters.
        /// </summary>
        /// <param name="categoryId"></param>
        /// <param name="inspectionId"></param>
        /// <param name="contactId"></param>
        /// <param name="contractorId"></param>
        /// <returns></returns>
        public Observation[] SelectBy(int categoryId, int? inspectionId, int? contactId, int? contractorId)
        {
            // A null optional argument turns its filter off, so SelectBy(5, null, 9, null) returns
            // the category 5 observations for contact 9 across all inspections and companies.
            return (from o in Table
                    where o.CategoryIdFK.Equals(categoryId)
                        && (inspectionId == null || o.InspectionIdFK.Equals(inspectionId.Value))
                        && (contactId == null || o.ContactIdFK.Equals(contactId.Value))
                        && (contractorId == null || o.CompanyIdFK.Equals(contractorId.Value))
                    select o).ToArray();
        }

        /// <summary>
        /// Select observations based on their category and the category's parent id.
        /// </summary>
        /// <param name="parentCategoryId"></param>
        public ObservationCountResults[] SelectObservationCountsForSubcategoriesByParentId(int inspectionId, int? inspectionTypeId, int? parentCategoryId, int? contactId, int? contractorId)
        {
            using (var categoryDb = (CategoryProvider)ServiceLocator.Current.Get<ICategoryProvider>(true))
            {
                // Each observation is joined to its subcategory and that subcategory's parent;
                // observations whose category or parent is not in the category table drop out of
                // the inner joins.
                var criteria = from o in Table
                               join subCat in categoryDb.Table on o.CategoryIdFK equals subCat.Id
                               join parentCat in categoryDb.Table on subCat.parentIdValue equals parentCat.Id
                               where o.InspectionIdFK.Equals(inspectionId)
                                    && (inspectionTypeId == null || parentCat.InspectionTypeIdFK.Equals(inspectionTypeId.Value))
                                    && (parentCategoryId == null || parentCat.Id.Equals(parentCategoryId.Value))
                                    && (contactId == null || o.ContactIdFK.Equals(contactId.Value))
                                    && (contractorId == null || o.CompanyIdFK.Equals(contractorId.Value))
                               select new
                               {
                                   // IsSafe comes from the raw UnsafeDetailsIdFK, not through an
                                   // unsafe-details provider.
                                   SubCategoryId = subCat.Id,
                                   IsSafe = !o.UnsafeDetailsIdFK.HasValue,
                                   o.Count
                               };

                // Grouping on subcategory and safety yields up to two rows per subcategory: safe
                // Counts 2 and 3 plus an unsafe Count 1 in subcategory 7 give (7, true, 5) and (7,
                // false, 1).
                var grouped = from c in criteria
                              group c by new { c.SubCategoryId, c.IsSafe };

                var summed = from g in grouped
                             select new ObservationCountResults()
                             {
                                 CategoryId = g.Key.SubCategoryId,
                                 IsSafe = g.Key.IsSafe,
                                 Count = g.Sum(x => x.Count)
                             };

                // ToArray runs the joins while categoryDb is still open; returning the deferred
                // query would enumerate it after disposal.
                return summed.ToArray();
            }
        }

        public ObservationCountResults[] SelectCountBy(int[] categoryIds, int inspectionId, int? contactId, int? contractorId)
        {
            // An empty categoryIds array matches nothing and yields an empty result. Unlike the
            // method above, rows are keyed by the observation's own category, with no parent
            // lookup.
            var criteria = from o in Table
                           where categoryIds.Contains(o.CategoryIdFK)
                                 && o.InspectionIdFK.Equals(inspectionId)
                                 && (contactId == null || o.ContactIdFK.Equals(contactId.Value))
                                 && (contractorId == null || o.CompanyIdFK.Equals(contractorId.Value))
                           select o;

            var grouped = from o in criteria
                          group o by new { o.CategoryIdFK, IsSafe = o.UnsafeDetailsIdFK == null };

            var summed = from g in grouped
                         select new ObservationCountResults()
                         {
                             CategoryId = g.Key.CategoryIdFK,
                             IsSafe = g.Key.IsSafe,
                             Count = g.Sum(x => x.Count)
                         };

            return summed.ToArray();
        }

        /// <summary>
        /// Sums Count for one inspection, the same value SelectCountByInspectionId returns.
        /// </summary>
        public int SelectObsCountBy(int inspectionId)
        {
            var obs = from o in Table
                      where o.InspectionIdFK == inspectionId
                      select o.Count;

            return obs.Sum();
        }

        /// <summary>
        /// Select observations based on contact id.
        /// </summary>
        /// <param name="contactId"></param>
        public IEnumerable<Observation> SelectByContactId(int contactId)
        {
            // The HasValue test excludes observations without a contact and guards the Value read.
            return Table.Where(o => o.ContactIdFK.HasValue && o.ContactIdFK.Value.Equals(contactId));
        }

        /// <summary>
        /// Select observations based on company id
        /// </summary>
        /// <param name="companyId"></param>
        public IEnumerable<Observation> SelectByCompanyId(int companyId)
        {
            return Table.Where(o => o.CompanyIdFK.Equals(companyId));
        }

        /// <summary>
        /// Select a collection of observation counts for an inspection, or for all inspections.
        /// </summary>
        /// <param name="inspectionId"></param>
        /// <returns></returns>
        public ObservationIsSafeAndCount[] SelectInspectionObservationCounts(int? inspectionId = null)
        {
            // unsafeDb is used inside the projection, so both branches call ToArray before the
            // using block disposes it.
            using (var unsafeDb = ServiceLocator.Current.Get<IUnsafeDetailsProvider>(true))
            {
                DbTable<Observation> table = Table;

                if (inspectionId != null)
                {
                    var observations = from o in table
                                       where o.InspectionIdFK == inspectionId.Value
                                       select new ObservationIsSafeAndCount(o.Id, o.InspectionIdFK, o.UnsafeDetailsIdFKFromDb(unsafeDb) == null, o.Count);

                    return observations.ToArray();
                }
                else
                {
                    // A null inspectionId gives a row for every observation in the table.
                    var observations = from o in table
                                       select new ObservationIsSafeAndCount(o.Id, o.InspectionIdFK, o.UnsafeDetailsIdFKFromDb(unsafeDb) == null, o.Count);

                    return observations.ToArray();
                }
            }
        }
    }
}
