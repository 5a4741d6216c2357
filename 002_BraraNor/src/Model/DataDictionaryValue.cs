/*
 * Carries one entry of a coded lookup list: its code, label, display order, category code and
 * inspection type code.
 */
namespace BraraNor.Model
{
    /// <summary>
    /// This class is used to interact with data related to our 'data_dictionary_values' table.
    /// </summary>
    public class DataDictionaryValue : Model
    {
        #region Properties

        public int Id { get; set; }
        public string Code { get; set; }
        public int DisplayOrder { get; set; }
        public string Label { get; set; }
        public string CategoryCode { get; set; }
        public string InspectionTypeCode { get; set; }

        #endregion

        #region Constructors

        public DataDictionaryValue() { }

        /// <summary>
        /// Leaves Id at 0; the overload below also sets it.
        /// </summary>
        public DataDictionaryValue(string code, int displayOrder, string label, string categoryCode, string inspectionTypeCode)
        {
            this.Code = code;
            this.DisplayOrder = displayOrder;
            this.Label = label;
            this.CategoryCode = categoryCode;
            this.InspectionTypeCode = inspectionTypeCode;
        }

        public DataDictionaryValue(int id, string code, int displayOrder, string label, string categoryCode, string inspectionTypeCode)
        {
            this.Id = id;
            this.Code = code;
            this.DisplayOrder = displayOrder;
            this.Label = label;
            this.CategoryCode = categoryCode;
            this.InspectionTypeCode = inspectionTypeCode;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Lets the object be displayed directly wherever ToString is used, showing its Label; a
        /// null Label gives null.
        /// </summary>
        public override string ToString()
        {
            return this.Label;
        }

        #endregion
    }
}
