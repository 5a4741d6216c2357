using BraraNor.ExtensionMethods;

namespace BraraNor.Model
{
    /// <summary>
    /// This class is the common base for data connected to our custom data value tables.
    /// </summary>
    public abstract class CustomDataValue : Model
    {
        #region Properties

        public int customDataFieldIdFK { get; set; }
        public EntityType entityType { get; set; }
        public int entityIdFK { get; set; }

        #endregion
    }
}
