/*
 * Holds two enums for custom data: the entity that owns a value, and the field's data type.
 */
using System.Linq;

namespace BraraNor.Model
{
    public enum EntityType
    {
        Inspection,
        Observation,
        OpenIssue,
        Incident
    }

    public enum CustomDataType
    {
        Text,
        Date,
        Numeric,
        Lookup,
        TextArea
    }
}
