/*
 * Defines data access for inspection types. It adds lookups by code, parent id, category and
 * inspection, and lists of parent types and sub-types.
 */
using BraraNor.Model;
using System;
using System.Collections.Generic;

namespace BraraNor.DataProvider.Abstraction
{
    public interface IInspectionTypeProvider : IBaseProvider<InspectionType>, IDisposable
    {
        List<int> SelectAllId();
        InspectionType SelectByCode(string code);
        IEnumerable<InspectionType> SelectByParentId(int parentId);
        /// <summary>
        /// categoryProvider defaults to null, so callers may omit it and leave the choice of
        /// category source to the implementation.
        /// </summary>
        int SelectInspectionTypeIdByCategoryId(int categoryId, ICategoryProvider categoryProvider = null);
        /// <summary>
        /// Takes concrete ObservationProvider and CategoryProvider instances, so the caller
        /// supplies the stores used to resolve the inspection's types.
        /// </summary>
        InspectionType[] SelectInspectionTypesByInspectionId(int inspectionId, ObservationProvider observations, CategoryProvider categories);
        IEnumerable<InspectionType> SelectParentInspectionTypes();
        InspectionType[] SelectSubInspectionTypes();
    }
}
