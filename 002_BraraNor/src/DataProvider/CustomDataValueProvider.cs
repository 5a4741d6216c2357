/*
 * Keeps custom data values in four Lex.Db tables, one per concrete value class, behind one
 * interface. Saving and deleting a single value dispatch on its runtime class. Reads by entity or
 * field go through All, which chains the four tables as CustomDataValue. Bulk deletes run one
 * predicate over each table in turn. The provider owns its own DbInstance, so Dispose must be
 * called to release it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using Lex.Db;

namespace BraraNor.DataProvider
{
    /// <summary>
    /// Custom data values, one table per kind of value (text, date, number, lookup), each under
    /// local keys.
    /// </summary>
    public sealed class CustomDataValueProvider : ICustomDataValueProvider
    {
        /// <summary>
        /// One database instance per provider, opened on AppDB.DatabaseName; all four tables live
        /// in it.
        /// </summary>
        private readonly DbInstance db = new DbInstance(AppDB.DatabaseName);

        public CustomDataValueProvider()
        {
            db.Map<CustomDataValueText>().Automap(i => i.Id, true);
            db.Map<CustomDataValueDate>().Automap(i => i.Id, true);
            db.Map<CustomDataValueNumeric>().Automap(i => i.Id, true);
            db.Map<CustomDataValueLookup>().Automap(i => i.Id, true);
            // Initialize runs once, after all four classes are mapped.
            db.Initialize();
        }

        public void Delete(CustomDataValue value)
        {
            // A value of any other class, or null, matches no case, so nothing is deleted and no
            // error is raised.
            switch (value)
            {
                case CustomDataValueText text: db.Table<CustomDataValueText>().DeleteByKey(text.Id); break;
                case CustomDataValueDate date: db.Table<CustomDataValueDate>().DeleteByKey(date.Id); break;
                case CustomDataValueNumeric numeric: db.Table<CustomDataValueNumeric>().DeleteByKey(numeric.Id); break;
                case CustomDataValueLookup lookup: db.Table<CustomDataValueLookup>().DeleteByKey(lookup.Id); break;
            }
        }

        public void DeleteAll()
        {
            // A predicate that is always true clears all four tables.
            DeleteWhere(v => true);
        }

        public void DeleteByIncidentId(int id)
        {
            // A value belongs to its owner through entityType together with entityIdFK, so an
            // Inspection value with the same id is left alone.
            DeleteWhere(v => v.entityType == EntityType.Incident && v.entityIdFK == id);
        }

        public void DeleteByInspectionId(int id)
        {
            DeleteWhere(v => v.entityType == EntityType.Inspection && v.entityIdFK == id);
        }

        public void DeleteByObservationId(int id)
        {
            DeleteWhere(v => v.entityType == EntityType.Observation && v.entityIdFK == id);
        }

        public IEnumerable<CustomDataValue> SelectByEntityTypeAndEntityId(EntityType entityType, int entityId)
        {
            // This loads every row of all four tables and filters in memory. The result lists text
            // values first, then dates, numbers and lookups.
            return All().Where(v => v.entityType == entityType && v.entityIdFK == entityId).ToArray();
        }

        public IEnumerable<CustomDataValue> SelectByFieldId(int customDataFieldId)
        {
            return All().Where(v => v.customDataFieldIdFK == customDataFieldId).ToArray();
        }

        /// <summary>
        /// Inserts or updates the value in the table of its kind and returns its id.
        /// </summary>
        public int Save<T>(T entity) where T : CustomDataValue
        {
            // Each case saves into the table of the value's own class; since Automap was given
            // true, the Id is generated there.
            switch (entity)
            {
                case CustomDataValueText text: return (int)db.Table<CustomDataValueText>().Save(text);
                case CustomDataValueDate date: return (int)db.Table<CustomDataValueDate>().Save(date);
                case CustomDataValueNumeric numeric: return (int)db.Table<CustomDataValueNumeric>().Save(numeric);
                case CustomDataValueLookup lookup: return (int)db.Table<CustomDataValueLookup>().Save(lookup);
                // Null also reaches this case; entity?. keeps the message from throwing and leaves
                // the type name empty.
                default: throw new ArgumentException($"{entity?.GetType().Name} is not a stored custom data value.");
            }
        }

        /// <summary>
        /// Each element goes through the single-value Save into its own table, and the returned ids
        /// are dropped. If one element throws, the ones before it stay saved.
        /// </summary>
        public void Save<T>(T[] entity) where T : CustomDataValue
        {
            foreach (var value in entity)
            {
                Save(value);
            }
        }

        public CustomDataValueDate SelectValueDate(int customDataFieldId, EntityType entityType, int entityId)
        {
            // Returns the first match or null. If several values share the same field, type and
            // entity, only the first one is returned.
            return Find(db.Table<CustomDataValueDate>(), customDataFieldId, entityType, entityId);
        }

        public CustomDataValueLookup SelectValueLookup(int customDataFieldId, EntityType entityType, int entityId)
        {
            return Find(db.Table<CustomDataValueLookup>(), customDataFieldId, entityType, entityId);
        }

        public CustomDataValueNumeric SelectValueNumber(int customDataFieldId, EntityType entityType, int entityId)
        {
            return Find(db.Table<CustomDataValueNumeric>(), customDataFieldId, entityType, entityId);
        }

        public CustomDataValueText SelectValueText(int customDataFieldId, EntityType entityType, int entityId)
        {
            return Find(db.Table<CustomDataValueText>(), customDataFieldId, entityType, entityId);
        }

        public void Dispose()
        {
            // After this call, the tables of this provider must not be used again.
            db.Dispose();
        }

        private static T Find<T>(DbTable<T> table, int customDataFieldId, EntityType entityType, int entityId) where T : CustomDataValue
        {
            // This scans the whole table, because none of these three fields has an index.
            return table.FirstOrDefault(v => v.customDataFieldIdFK == customDataFieldId && v.entityType == entityType && v.entityIdFK == entityId);
        }

        private IEnumerable<CustomDataValue> All()
        {
            // Cast on the first table fixes the element type as CustomDataValue, so the other
            // tables concatenate through covariance. Nothing is read until the result is
            // enumerated, which is why callers end with ToArray.
            return db.Table<CustomDataValueText>().Cast<CustomDataValue>()
                .Concat(db.Table<CustomDataValueDate>())
                .Concat(db.Table<CustomDataValueNumeric>())
                .Concat(db.Table<CustomDataValueLookup>());
        }

        private void DeleteWhere(Func<CustomDataValue, bool> match)
        {
            // The same predicate runs on each table, and each table deletes its own matching keys.
            DeleteWhere<CustomDataValueText>(v => v.Id, match);
            DeleteWhere<CustomDataValueDate>(v => v.Id, match);
            DeleteWhere<CustomDataValueNumeric>(v => v.Id, match);
            DeleteWhere<CustomDataValueLookup>(v => v.Id, match);
        }

        private void DeleteWhere<T>(Func<T, int> id, Func<CustomDataValue, bool> match) where T : CustomDataValue
        {
            var table = db.Table<T>();
            // The keys are collected with ToArray before anything is deleted, so no row is removed
            // while the table is still being read.
            table.DeleteByKeys(table.Where(v => match(v)).Select(id).ToArray());
        }
    }
}
