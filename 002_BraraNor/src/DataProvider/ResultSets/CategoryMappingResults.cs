namespace BraraNor.DataProvider.ResultSets
{
    /// <summary>
    /// One subcategory and the parent it sits under.
    /// </summary>
    public class CategoryMappingResults
    {
        public CategoryMappingResults(int parentId, int categoryId)
        {
            ParentId = parentId;
            CategoryId = categoryId;
        }

        public int ParentId { get; set; }
        public int CategoryId { get; set; }
    }
}
