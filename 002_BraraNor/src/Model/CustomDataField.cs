/*
 * Describes one configurable extra field for an inspection type. It holds the entity kind the
 * field attaches to, its code and data type, an optional lookup category, its display order, and
 * flags for whether it is required or visible in safe and unsafe cases. Name resolves a display
 * label through LabelService instead of storing one.
 */
using System;
using BraraNor.Services;
using Newtonsoft.Json;
using BraraNor.ExtensionMethods;
using System.Xml.Serialization;

namespace BraraNor.Model
{
    /// <summary>
    /// This class is used to interact with data related to our 'custom_data_fields' table.
    /// </summary>
    public class CustomDataField : Model
    {
        #region Properties

        public int Id { get; set; }
        public int inspectionTypeIdFK { get; set; }
        public EntityType entityType { get; set; }
        public string code { get; set; }
        public CustomDataType dataType { get; set; }
        public string lookupCategoryCode { get; set; }
        public int displayOrder { get; set; }
        public bool requiredForSafe { get; set; }
        public bool requiredForUnsafe { get; set; }
        public bool visibleForSafe { get; set; }
        public bool visibleForUnsafe { get; set; }
        public bool required { get; set; }

        #endregion

        #region Constructors

        public CustomDataField() { }

        [XmlIgnore]
        [JsonIgnore]
        public string Name
        {
            get
            {
                // Incident fields use a composed label key, so code Weather gives
                // Incidents.EditIncident.WeatherField. Other entity types use the code itself as
                // the key, and both lookups pass inspectionTypeIdFK.
                if (entityType.Equals(EntityType.Incident))
                {
                    return LabelService.Instance.GetLabel($"Incidents.EditIncident.{code}Field", inspectionTypeIdFK);
                }

                return LabelService.Instance.GetLabel(code, inspectionTypeIdFK);
            }
        }

        /// <summary>
        /// Copies each argument as given; the only conversion is for displayOrder.
        /// </summary>
        public CustomDataField(int inspectionTypeIdFK, EntityType entityType, string code, CustomDataType dataType, string lookupCategoryCode, int? displayOrder, bool required, bool requiredForSafe, bool requiredForUnsafe, bool visibleForSafe, bool visibleForUnsafe)
        {
            this.required = required;
            this.inspectionTypeIdFK = inspectionTypeIdFK;
            this.entityType = entityType;
            this.code = code;
            this.dataType = dataType;
            this.lookupCategoryCode = lookupCategoryCode;
            // A null displayOrder is stored as 0, so it sorts the same as an explicit 0.
            this.displayOrder = displayOrder.HasValue ? displayOrder.Value : 0;
            this.requiredForSafe = requiredForSafe;
            this.requiredForUnsafe = requiredForUnsafe;
            this.visibleForSafe = visibleForSafe;
            this.visibleForUnsafe = visibleForUnsafe;
        }

        #endregion
    }
}
