/*
 * Defines data access for categories on top of the generic IBaseProvider for Category. It adds
 * text searches, lookups between parent categories and subcategories, safe and unsafe observation
 * counts, and an update of a last-used date. Implementations must also be IDisposable, so callers
 * can release them through using blocks.
 */
using BraraNor.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BraraNor.DataProvider.ResultSets;

namespace BraraNor.DataProvider.Abstraction
{
    public interface ICategoryProvider : IBaseProvider<Category>, IDisposable
    {
        Task<IEnumerable<Category>> Search(string labelText);
        /// <summary>
        /// The inspection type id and the boolean flag are passed straight to the implementation,
        /// which alone decides how isOtherInspectionType changes the match set.
        /// </summary>
        Task<IEnumerable<Category>> SearchCategory(int inspectionTypeId, string searchLabel, bool isOtherInspectionType);
        List<int> SelectAllId();
        string SelectCategoryNameById(int categoryId);
        IEnumerable<Category> SelectParentCategories();
        IEnumerable<Category> SelectParentCategoriesByInspectionType(int inspectionTypeId);
        int SelectParentCategoryIdByCategoryId(int categoryId);
        CategoryMappingResults[] SelectParentSubMappings();
        /// <summary>
        /// When the caller gives no maxResult it defaults to 5, so the plain call returns at most
        /// five recent parents if the implementation respects the limit.
        /// </summary>
        Category[] SelectRecentParentCategories(int maxResult = 5);
        /// <summary>
        /// Needs concrete ObservationProvider and CategoryProvider instances plus an unsafe-details
        /// provider from the caller. The three nullable ids narrow the count, and null leaves each
        /// one's handling to the implementation.
        /// </summary>
        int SelectSafeObservationCount(ObservationProvider observationDb, CategoryProvider categoryDb, IUnsafeDetailsProvider unsafeDetailsDb, int categoryId, int? inspectionId, int? contractorId, int? contactId);
        int SelectSubcategoryCount(int parentCategoryId);
        int SelectSubcategoryCountForParentId(int parentCategoryId);
        List<Category> SelectSubcategoryForParentId(int parentCategoryId);
        int[] SelectSubcategoryIds(int parentCategoryId);
        /// <summary>
        /// Same parameter shape as the safe count, so callers usually build both counts from one
        /// set of open providers.
        /// </summary>
        int SelectUnsafeObservationCount(ObservationProvider observationDb, CategoryProvider categoryDb, IUnsafeDetailsProvider unsafeDetailsDb, int categoryId, int? inspectionId, int? contractorId, int? contactId);
        void UpdateLastUsedDateForSubcategoryAndParents(int subCategoryId);
        bool AnyParentCategoriesExistForInspectionType(int inspectionTypeId);
    }
}
