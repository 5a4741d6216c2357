
namespace BraraNor.Model
{
    /// <summary>
    /// This class is used to interact with data related to our 'custom_data_values_text' table.
    /// </summary>
    public class CustomDataValueText : CustomDataValue
    {
        # region Properties

        public int Id { get; set; }
        /// <summary>
        /// Stored as entered; null is allowed and is not converted.
        /// </summary>
        public string value { get; set; }

        #endregion

        #region Constructors

        public CustomDataValueText() { }

        public CustomDataValueText(string value, EntityType entityType, int entityIdFK, int customDataFieldIdFK)
        {
            this.value = value;
            this.entityType = entityType;
            this.entityIdFK = entityIdFK;
            this.customDataFieldIdFK = customDataFieldIdFK;
        }

        #endregion
    }
}
