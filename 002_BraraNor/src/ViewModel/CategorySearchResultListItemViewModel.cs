namespace BraraNor.ViewModel
{
    /// <summary>
    /// A category found by the category search, with its safe and unsafe totals.
    /// </summary>
    public class CategorySearchResultListItemViewModel : BaseViewModel
    {
        public CategorySearchResultListItemViewModel(int categoryId, int? parentId, string title, string subtitle, int safeCount, int unsafeCount)
        {
            CategoryID = categoryId;
            ParentId = parentId;
            Title = title;
            Subtitle = subtitle;
            SafeCount = safeCount;
            UnsafeCount = unsafeCount;
        }

        public int CategoryID { get; }

        /// <summary>
        /// Null for a parent category.
        /// </summary>
        public int? ParentId { get; }

        public string Subtitle { get; }

        public bool SubtitleVisible => !string.IsNullOrEmpty(Subtitle);

        public int SafeCount { get; }

        public int UnsafeCount { get; }
    }
}
