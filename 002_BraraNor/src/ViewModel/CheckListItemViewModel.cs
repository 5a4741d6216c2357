namespace BraraNor.ViewModel
{
    /// <summary>
    /// One subcategory row of the checklist, with the safe and unsafe totals recorded on it.
    /// </summary>
    public class CheckListItemViewModel : BaseViewModel
    {
        private int _SafeCount;
        private int _UnSafeCount;
        private bool _EditVisible;
        private bool _ProcessingUnsafe;

        public CheckListItemViewModel(int id, int parentId, string label)
        {
            Id = id;
            ParentId = parentId;
            Label = label;
        }

        /// <summary>
        /// The subcategory's id.
        /// </summary>
        public int Id { get; }

        public int ParentId { get; }

        public string Label { get; }

        public int SafeCount
        {
            get { return _SafeCount; }
            set
            {
                _SafeCount = value;
                NotifyPropertyChanged("SafeCount");
            }
        }

        public int UnSafeCount
        {
            get { return _UnSafeCount; }
            set
            {
                _UnSafeCount = value;
                NotifyPropertyChanged("UnSafeCount");
            }
        }

        /// <summary>
        /// Shown once the row has observations, which a tap on the row then lists.
        /// </summary>
        public bool EditVisible
        {
            get { return _EditVisible; }
            set
            {
                _EditVisible = value;
                NotifyPropertyChanged("EditVisible");
            }
        }

        /// <summary>
        /// True while a new unsafe observation of this row is being opened.
        /// </summary>
        public bool ProcessingUnsafe
        {
            get { return _ProcessingUnsafe; }
            set
            {
                _ProcessingUnsafe = value;
                NotifyPropertyChanged("ProcessingUnsafe");
            }
        }
    }
}
