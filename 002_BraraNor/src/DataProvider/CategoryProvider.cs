/*
 * Answers queries over the locally stored Category records and keeps their last-used timestamps
 * current. Categories form a tree through ParentId: a record without a parent is a top-level
 * category, and the index queries here treat a stored parentIdValue of 0 the same way. The
 * constructor maps Category and registers two secondary indexes, then initializes the store before
 * any query runs. The observation counters take other providers as arguments and filter those
 * observations by this category and its direct subcategories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BraraNor.DataProvider.Abstraction;
using BraraNor.DataProvider.ResultSets;
using BraraNor.Model;

namespace BraraNor.DataProvider
{
    public sealed class CategoryProvider : BaseProvider<Category>, ICategoryProvider
    {
        /// <summary>
        /// Index names given to WithIndex in the constructor and passed back to IndexQuery below;
        /// renaming one without the other breaks those lookups.
        /// </summary>
        private const string InspectionTypeIdFKIndex = "InspectionTypeIdFK";
        private const string ParentIdIndex = "parentIdValue";

        public CategoryProvider()
        {
            // Id is the key; the two indexes on the raw parentIdValue and on the inspection type
            // let the parent and inspection-type lookups query by index value.
            LexInstance.Map<Category>().Automap(i => i.Id, false)
                .WithIndex(ParentIdIndex, i => i.parentIdValue)
                .WithIndex(InspectionTypeIdFKIndex, i => i.InspectionTypeIdFK);
            LexInstance.Initialize();
        }

        public int SelectSubcategoryCount(int parentCategoryId)
        {
            // Counts direct children only; subcategories of a subcategory are not included.
            return Table.Where(c => c.ParentId.HasValue && c.ParentId.Equals(parentCategoryId)).Select(c => c.Id).Count();
        }

        public IEnumerable<Category> SelectParentCategoriesByInspectionType(int inspectionTypeId)
        {
            // Top-level categories of one inspection type, sorted by DisplayOrder.
            return Table.Where(c => !c.ParentId.HasValue && c.InspectionTypeIdFK.Equals(inspectionTypeId)).OrderBy(c => c.DisplayOrder);
        }

        public List<int> SelectAllId()
        {
            return Table.Select(c => c.Id).ToList();
        }

        public Task<IEnumerable<Category>> SearchCategory(int inspectionTypeId, string searchLabel, bool isOtherInspectionType)
        {
            TaskCompletionSource<IEnumerable<Category>> completionSource = new TaskCompletionSource<IEnumerable<Category>>();

            // Both branches keep only top-level categories whose label contains searchLabel,
            // ignoring case; the flag decides whether they must belong to inspectionTypeId or to
            // any other type. The result is set before returning, so the task is already complete
            // when the caller gets it.
            if (isOtherInspectionType)
            {
                var returnValue = Table.Where(c => !c.InspectionTypeIdFK.Equals(inspectionTypeId) && c.Label.IndexOf(searchLabel, StringComparison.OrdinalIgnoreCase) >= 0 && !c.ParentId.HasValue).OrderBy(o => o.DisplayOrder);
                completionSource.SetResult(returnValue);
            }
            else
            {
                var returnValue = Table.Where(c => c.InspectionTypeIdFK.Equals(inspectionTypeId) && c.Label.IndexOf(searchLabel, StringComparison.OrdinalIgnoreCase) >= 0 && !c.ParentId.HasValue).OrderBy(o => o.DisplayOrder);
                completionSource.SetResult(returnValue);
            }
            return completionSource.Task;
        }

        public int[] SelectSubcategoryIds(int parentCategoryId)
        {
            return Table.Where(c => c.ParentId.HasValue && c.ParentId.Value == parentCategoryId).Select(c => c.Id).ToArray();
        }

        public int SelectParentCategoryIdByCategoryId(int categoryId)
        {
            return Table.LoadByKey(categoryId).parentIdValue;
        }

        public CategoryMappingResults[] SelectParentSubMappings()
        {
            // One (parent, child) pair per subcategory; top-level categories produce no pair.
            return Table.Where(c => c.ParentId.HasValue).Select(c => new CategoryMappingResults(c.parentIdValue, c.Id)).ToArray();
        }

        public List<Category> SelectSubcategoryForParentId(int parentCategoryId)
        {
            return Table.Where(c => c.ParentId.HasValue && c.ParentId.Value == parentCategoryId).ToList();
        }

        public int SelectSubcategoryCountForParentId(int parentCategoryId)
        {
            return Table.Where(c => c.ParentId.HasValue && c.ParentId.Value == parentCategoryId).Count();
        }

        public string SelectCategoryNameById(int categoryId)
        {
            var tempValueList = Table.Where(c => c.Id == categoryId).Select(c => c.Label);

            // Null when no category has this Id.
            if (tempValueList.Count() > 0)
                return tempValueList.First();

            return null;
        }

        /// <summary>
        /// Adds up each matching observation's Count rather than counting rows. An observation
        /// matches when it is filed directly under categoryId or under a direct subcategory of it,
        /// has no unsafe details, and passes every filter whose argument has a value; a null
        /// inspectionId, contractorId or contactId turns that filter off. Example: observations
        /// with Count 2 under the category and 3 under one of its children give 5.
        /// </summary>
        public int SelectSafeObservationCount(ObservationProvider observationDb, CategoryProvider categoryDb, IUnsafeDetailsProvider unsafeDetailsDb, int categoryId, int? inspectionId, int? contractorId, int? contactId)
        {
            return observationDb.Table.Where(o =>
                  (o.CategoryIdFK == categoryId || (o.CategoryFromDb(categoryDb).ParentId.HasValue && o.CategoryFromDb(categoryDb).ParentId == categoryId))
                  && (!inspectionId.HasValue || o.InspectionIdFK == inspectionId.Value) // Filter by inspection only if valid inspection selected
                  && (o.UnsafeDetailsIdFKFromDb(unsafeDetailsDb) == null) // Filter where the unsafeDetailsId doesn't have a value
                  && (!contractorId.HasValue || o.CompanyIdFK == contractorId.Value) // Filter by contractor only if valid contractor selected
                  && (!contactId.HasValue || (o.ContactIdFK.HasValue && (o.ContactIdFK.Value == contactId.Value))) // Filter by contact only if valid contact selected
        ).Sum(o => o.Count);
        }
        /// <summary>
        /// Same matching and summing as SelectSafeObservationCount, except that only observations
        /// that do have unsafe details are counted.
        /// </summary>
        public int SelectUnsafeObservationCount(ObservationProvider observationDb, CategoryProvider categoryDb, IUnsafeDetailsProvider unsafeDetailsDb, int categoryId, int? inspectionId, int? contractorId, int? contactId)
        {
            return observationDb.Table.Where(o =>
                  (o.CategoryIdFK == categoryId || (o.CategoryFromDb(categoryDb).ParentId.HasValue && o.CategoryFromDb(categoryDb).ParentId == categoryId))
                  && (!inspectionId.HasValue || o.InspectionIdFK == inspectionId.Value) // Filter by inspection only if valid inspection selected
                  && (o.UnsafeDetailsIdFKFromDb(unsafeDetailsDb) != null) // Filter where the unsafeDetailsId does have a value
                  && (!contractorId.HasValue || o.CompanyIdFK == contractorId.Value) // Filter by contractor only if valid contractor selected
                  && (!contactId.HasValue || (o.ContactIdFK.HasValue && (o.ContactIdFK.Value == contactId.Value))) // Filter by contact only if valid contact selected
        ).Sum(o => o.Count);
        }


        public async Task<IEnumerable<Category>> Search(string labelText)
        {
            // Matches labels that start with labelText or contain it right after a space, so a
            // match must begin a word, ignoring case under the current culture. For "fall", "Fall
            // arrest" and "Trip and fall" match but "Rainfall" does not. There is no await, so the
            // task is complete when returned.
            var spaceAndLabelText = $" {labelText}";
           return Table.Where(c => c.Label.IndexOf(labelText, StringComparison.CurrentCultureIgnoreCase) == 0 || c.Label.IndexOf(spaceAndLabelText, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }

        /**
		 * Returns a array of parent categories, sorted by the LastObservedLocally field (so the most recently selected category will be
		 * at the start of the array).
		 * */
        public Category[] SelectRecentParentCategories(int maxResult = 5)
        {
            // Only top-level categories observed locally, newest first, capped at maxResult ids
            // before the records are loaded.
            var lastObservedLocallyParentList = Table
                .Where(c => c.LastObservedLocally.HasValue && !c.ParentId.HasValue)
                .OrderByDescending(c => c.LastObservedLocally.Value)
                .Select(c => c.Id).Distinct().Take(maxResult).ToArray();

            return Table.LoadByKeys(lastObservedLocallyParentList, false).ToArray();
        }

        public void UpdateLastUsedDateForSubcategoryAndParents(int subCategoryId)
        {
            var subCategory = Table.LoadByKey(subCategoryId);

            // One timestamp is taken up front so the subcategory and every ancestor it reaches get
            // the same value.
            DateTime currentDate = DateTime.Now;

            // An unknown id changes nothing.
            if (subCategory != null)
            {
                subCategory.LastObservedLocally = currentDate;
                Save(subCategory);

                int? parentIdValue = subCategory.ParentId;
                // Walks up the parent chain, saving each ancestor in turn; the walk ends at a
                // category without a parent or at a parent id that no longer loads.
                while (parentIdValue.HasValue)
                {
                    Category parentCategory = Table.LoadByKey(parentIdValue.Value);

                    if (parentCategory != null)
                    {
                        parentCategory.LastObservedLocally = currentDate;
                        Save(parentCategory);

                        parentIdValue = parentCategory.ParentId;
                    }
                    else
                    {
                        parentIdValue = null;
                    }
                }
            }
        }

        public bool AnyParentCategoriesExistForInspectionType(int inspectionTypeId)
        {
            // Loads the categories of this inspection type through the index, then checks whether
            // any has parentIdValue 0, the value these index queries use for top-level categories.
            return Table.IndexQuery<int>(InspectionTypeIdFKIndex).Where(c => c == inspectionTypeId).ToList().Any(c => c.parentIdValue == 0);
        }

        public IEnumerable<Category> SelectParentCategories()
        {
            // Every category whose indexed parentIdValue is 0.
            return Table.IndexQuery<int>(ParentIdIndex).Where(i => i == 0).ToList();
        }
    }
}
