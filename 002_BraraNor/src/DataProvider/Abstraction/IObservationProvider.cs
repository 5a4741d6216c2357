/*
 * Defines data access for observations. It adds selection by category, company, contact or
 * inspection, and many count queries that split observations into safe and unsafe, by category,
 * inspection and inspection type. Several counts take other providers as parameters instead of
 * holding them, so the caller controls which open stores the implementation reads.
 */
using BraraNor.DataProvider.ResultSets;
using BraraNor.Model;
using System;
using System.Collections.Generic;

namespace BraraNor.DataProvider.Abstraction
{
    public interface IObservationProvider : IBaseProvider<Observation>, IDisposable
    {
        Observation[] SelectBy(int categoryId, int? inspectionId, int? contactId, int? contractorId);
        IEnumerable<Observation> SelectByCategoryId(int categoryId);
        IEnumerable<Observation> SelectByCompanyId(int companyId);
        IEnumerable<Observation> SelectByContactId(int contactId);
        IEnumerable<Observation> SelectByInspectionId(int inspectionId);
        int SelectCommentsCount(CategoryProvider categoryDb, int inspectionId, int inspectionTypeId);
        /// <summary>
        /// Batch form: takes an array of category ids and returns one ObservationCountResults per
        /// match, avoiding a query per category.
        /// </summary>
        ObservationCountResults[] SelectCountBy(int[] categoryIds, int inspectionId, int? contactId, int? contractorId);
        int SelectCountByInspectionId(int inspectionId);
        /// <summary>
        /// inspectionId is optional and defaults to null.
        /// </summary>
        ObservationIsSafeAndCount[] SelectInspectionObservationCounts(int? inspectionId = null);
        int SelectObsCountBy(int inspectionId);
        /// <summary>
        /// Every filter except inspectionId is nullable.
        /// </summary>
        ObservationCountResults[] SelectObservationCountsForSubcategoriesByParentId(int inspectionId, int? inspectionTypeId, int? parentCategoryId, int? contactId, int? contractorId);
        /// <summary>
        /// Needs a concrete CategoryProvider and an unsafe-details provider from the caller.
        /// inspectionTypeId defaults to null when omitted.
        /// </summary>
        int SelectSafeCount(CategoryProvider categoryDb, IUnsafeDetailsProvider unsafeDb, int inspectionId, int? inspectionTypeId = null);
        int SelectSafeCountByCategory(int categoryId, int inspectionId);
        int SelectSafeCountByCategoryIDAndInspectionTypeID(int inspectionTypeId, int categoryId);
        /// <summary>
        /// Mirrors SelectSafeCount with the same parameters and the same null default.
        /// </summary>
        int SelectUnsafeCount(CategoryProvider categoryDb, IUnsafeDetailsProvider unsafeDb, int inspectionId, int? inspectionTypeId = null);
        int SelectUnsafeCountByCategory(int categoryId, int inspectionId);
        int SelectUnSafeCountByCategoryIDAndInspectionTypeID(int inspectionTypeId, int categoryId);
    }
}
