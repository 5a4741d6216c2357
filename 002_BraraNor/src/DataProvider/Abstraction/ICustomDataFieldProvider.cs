/*
 * Defines data access for custom data field definitions over IBaseProvider. Each query is keyed by
 * an inspection type, either one id or an array, together with an EntityType. It also adds a
 * required-field check and a lookup by code and CustomDataType.
 */
using BraraNor.Model;
using System;
using System.Collections.Generic;

namespace BraraNor.DataProvider.Abstraction
{
    public interface ICustomDataFieldProvider : IBaseProvider<CustomDataField>, IDisposable
    {
        bool HasRequiredField(int inspectionTypeId, EntityType entityType);
        IEnumerable<CustomDataField> SelectBy(string code, int inspectionTypeId, EntityType entityType, CustomDataType dataType);
        IEnumerable<CustomDataField> SelectByInspectionTypeAndEntityType(int inspectionTypeId, EntityType entityType);
        /// <summary>
        /// The array overloads take several inspection type ids in one call instead of one query
        /// per id.
        /// </summary>
        IEnumerable<CustomDataField> SelectByInspectionTypeIdsAndEntityType(int[] inspectionTypeIds, EntityType entityType);
        int SelectCountByInspectionTypeAndEntityType(int inspectionTypeId, EntityType entityType);
        int SelectCountByInspectionTypeIdsAndEntityType(int[] inspectionTypeIds, EntityType entityType);
    }
}
