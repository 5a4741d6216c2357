/*
 * One selectable dictionary entry; displayOrder is nullable, so an entry may arrive without any
 * ordering.
 */
namespace BraraNor.ServiceModel
{
    public class DataDictionaryValue
    {
        public DataDictionaryValue() { }

        public string code { get; set; }
        public string label { get; set; }
        public int? displayOrder { get; set; }
    }
}
