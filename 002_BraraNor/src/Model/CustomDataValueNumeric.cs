/*
 * Stores a number for a custom data field on one entity. The text in valueString is the serialized
 * form, and value parses it.
 */
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace BraraNor.Model
{
    /// <summary>
    /// This class is used to interact with data conneceted to our 'custom_data_values_numeric' table.
    /// </summary>
    public class CustomDataValueNumeric : CustomDataValue
    {
        #region Properties

        public int Id { get; set; }
        [XmlIgnore]
        [JsonIgnore]
        public float value
        {
            get
            {
                // Parsing uses the current culture, as does ToString in the setter. Null or
                // unparsable text reads as 0, so it cannot be told apart from a stored 0.
                if (float.TryParse(valueString, out float returnVal))
                    return returnVal;
                else
                    return 0;
            }
            set
            {
                valueString = value.ToString();
            }
        }
        public string valueString { get; set; }

        #endregion

        #region Constructors

        public CustomDataValueNumeric() { }

        public CustomDataValueNumeric(float value, EntityType entityType, int entityIdFK, int customDataFieldIdFK)
        {
            this.value = value;
            this.entityType = entityType;
            this.entityIdFK = entityIdFK;
            this.customDataFieldIdFK = customDataFieldIdFK;
        }

        #endregion
    }
}
