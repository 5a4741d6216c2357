/*
 * Named group identified by an integer code, listing the integer IDs of its sub-categories.
 */
namespace BraraNor.ServiceModel
{
    public class CategoryGroup
    {
        public CategoryGroup() { }

        public string groupName { get; set; }
        public int qrCode { get; set; }
        public int[] subCategories { get; set; }
    }
}
