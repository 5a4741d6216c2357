namespace BraraNor.Model
{
    /// <summary>
    /// A group of subcategories reached by scanning a QR code; the Id is the code's number.
    /// </summary>
    public class CategoryGroup : Model
    {
        public int Id { get; set; }
        public string GroupName { get; set; }
        public int[] CategoryIds { get; set; }
    }
}
