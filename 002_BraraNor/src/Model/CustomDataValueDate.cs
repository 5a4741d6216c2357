/*
 * Stores a date entered for a custom data field on one entity. The date is kept as a ticks string,
 * which is its serialized form.
 */
using BraraNor.DataProvider.Abstraction;
using BraraNor.ExtensionMethods;
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace BraraNor.Model
{
    /// <summary>
    /// This class is used to interact with data related to our 'custom_data_values_date' table.
    /// </summary>
    public class CustomDataValueDate : CustomDataValue
    {
        #region Properties

        public int Id { get; set; }

        [XmlIgnore]
        [JsonIgnore]
        public DateTime? Value
        {
            get { return ValueTicksString.DateTimeNullableFromTicksString(); }
            set
            {
                // Null is stored as a null string, so an absent date stays distinct from any real
                // date; otherwise DateTime.Ticks is written as decimal text.
                if (value.HasValue)
                    ValueTicksString = value.Value.Ticks.ToString();
                else
                    ValueTicksString = null;
            }
        }
        public string ValueTicksString { get; set; }

        #endregion

        #region Constructors

        public CustomDataValueDate() { }

        /// <summary>
        /// Value is set through the property, so a null argument leaves ValueTicksString null.
        /// </summary>
        public CustomDataValueDate(DateTime? value, EntityType entityType, int entityIdFK, int customDataFieldIdFK)
        {
            this.Value = value;
            this.entityType = entityType;
            this.customDataFieldIdFK = customDataFieldIdFK;
            this.entityIdFK = entityIdFK;
        }

        #endregion
    }
}
