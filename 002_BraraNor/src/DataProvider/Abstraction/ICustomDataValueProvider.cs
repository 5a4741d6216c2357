using BraraNor.DataProvider;
using BraraNor.Model;
using System;
using System.Collections.Generic;

namespace BraraNor.DataProvider.Abstraction
{
    /// <summary>
    /// Unlike the other providers, this one does not extend IBaseProvider. It declares its own Save
    /// and Delete members and deletes values by incident, inspection or observation id, or all at
    /// once.
    /// </summary>
    public interface ICustomDataValueProvider: IDisposable
    {
        void Delete(CustomDataValue value);
        void DeleteAll();
        void DeleteByIncidentId(int id);
        void DeleteByInspectionId(int id);
        void DeleteByObservationId(int id);
        IEnumerable<CustomDataValue> SelectByEntityTypeAndEntityId(EntityType entityType, int entityId);
        IEnumerable<CustomDataValue> SelectByFieldId(int customDataFieldId);
        /// <summary>
        /// Save is generic with a CustomDataValue constraint, so typed subclasses can be passed
        /// directly. The single-entity form returns an int, and the array form returns nothing.
        /// </summary>
        int Save<T>(T entity) where T : CustomDataValue;
        void Save<T>(T[] entity) where T : CustomDataValue;
        /// <summary>
        /// Each typed selector finds one value by field id, entity type and entity id, and returns
        /// the matching CustomDataValue subtype: date, lookup, numeric or text.
        /// </summary>
        CustomDataValueDate SelectValueDate(int customDataFieldId, EntityType entityType, int entityId);
        CustomDataValueLookup SelectValueLookup(int customDataFieldId, EntityType entityType, int entityId);
        CustomDataValueNumeric SelectValueNumber(int customDataFieldId, EntityType entityType, int entityId);
        CustomDataValueText SelectValueText(int customDataFieldId, EntityType entityType, int entityId);
    }
}
