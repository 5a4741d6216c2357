/*
 * Reads custom field definitions from a Lex.Db table, filtered by inspection type and entity type.
 * Every query goes through SelectByInspectionTypeIdsAndEntityType, which scans the table and sorts
 * by displayOrder. That way the single-type, code, required and count methods all see the same
 * rows in the same order.
 */
using System.Collections.Generic;
using System.Linq;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;

namespace BraraNor.DataProvider
{
    /// <summary>
    /// Custom field definitions under local keys; lists come in display order.
    /// </summary>
    public sealed class CustomDataFieldProvider : BaseProvider<CustomDataField>, ICustomDataFieldProvider
    {
        public CustomDataFieldProvider()
        {
            // Passing true to Automap means field Ids are generated by the database on save.
            LexInstance.Map<CustomDataField>().Automap(i => i.Id, true);
            LexInstance.Initialize();
        }

        public bool HasRequiredField(int inspectionTypeId, EntityType entityType)
        {
            // True if any field for this type pair is required; when there are no fields, the
            // result is false.
            return SelectByInspectionTypeAndEntityType(inspectionTypeId, entityType).Any(f => f.required);
        }

        public IEnumerable<CustomDataField> SelectBy(string code, int inspectionTypeId, EntityType entityType, CustomDataType dataType)
        {
            // Both code and dataType must match; string == compares code ordinally and
            // case-sensitively.
            return SelectByInspectionTypeAndEntityType(inspectionTypeId, entityType).Where(f => f.code == code && f.dataType == dataType).ToArray();
        }

        public IEnumerable<CustomDataField> SelectByInspectionTypeAndEntityType(int inspectionTypeId, EntityType entityType)
        {
            // Wraps the single id in an array so the multi-type query does the work.
            return SelectByInspectionTypeIdsAndEntityType(new[] { inspectionTypeId }, entityType);
        }

        public IEnumerable<CustomDataField> SelectByInspectionTypeIdsAndEntityType(int[] inspectionTypeIds, EntityType entityType)
        {
            // An empty id array matches nothing. OrderBy is stable, so fields with equal
            // displayOrder keep table order.
            return Table.Where(f => f.entityType == entityType && inspectionTypeIds.Contains(f.inspectionTypeIdFK)).OrderBy(f => f.displayOrder).ToArray();
        }

        public int SelectCountByInspectionTypeAndEntityType(int inspectionTypeId, EntityType entityType)
        {
            // The count is taken from the fully filtered and sorted array, so it always equals the
            // length of the list query.
            return SelectByInspectionTypeAndEntityType(inspectionTypeId, entityType).Count();
        }

        public int SelectCountByInspectionTypeIdsAndEntityType(int[] inspectionTypeIds, EntityType entityType)
        {
            return SelectByInspectionTypeIdsAndEntityType(inspectionTypeIds, entityType).Count();
        }
    }
}
