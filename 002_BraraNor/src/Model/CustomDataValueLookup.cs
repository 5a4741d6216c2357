/*
 * Records, by id, which data dictionary entry was chosen for a custom data field on one entity.
 */
using BraraNor.DataProvider.Abstraction;
using BraraNor.ExtensionMethods;

namespace BraraNor.Model
{
    /// <summary>
    /// This class is used to interact with data related to our 'custom_data_values_lookup' table.
    /// </summary>
    public class CustomDataValueLookup : CustomDataValue
    {
        #region Properties

        public int Id { get; set; }

        public int dataDictionaryValueId { get; set; }

        #endregion

        #region Constructors

        public CustomDataValueLookup() { }

        /// <summary>
        /// The constructor only copies the ids and does not check that they refer to existing rows.
        /// </summary>
        public CustomDataValueLookup(int dataDictionaryValueId, EntityType entityType, int entityIdFK, int customDataFieldIdFK)
        {
            this.dataDictionaryValueId = dataDictionaryValueId;
            this.entityType = entityType;
            this.entityIdFK = entityIdFK;
            this.customDataFieldIdFK = customDataFieldIdFK;
        }

        #endregion
    }
}
