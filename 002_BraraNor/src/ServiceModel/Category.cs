/*
 * Node in a category tree; each category may hold child categories of the same type, nested to any
 * depth.
 */
namespace BraraNor.ServiceModel
{
    public class Category
    {
        public int id { get; set; }
        public string code { get; set; }
        public string label { get; set; }
        public int displayOrder { get; set; }

        public Category[] categories { get; set; }
    }
}
