using System;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// A date (and, when TimeEnabled, a time) picker row; with NullDateEnabled a "No Date" box
    /// leaves the value empty.
    /// </summary>
    public class DateTimePickerViewModel : BaseViewModel
    {
        private DateTime _SelectedDate = DateTime.Today;
        private TimeSpan _SelectedTime;
        private bool _NullDateSelected;
        private bool _IsVisible = true;

        /// <summary>
        /// A date and time to the minute that is not in the future, e.g. when an inspection took place.
        /// </summary>
        public static DateTimePickerViewModel PastDateTime(string label, DateTime value) => new DateTimePickerViewModel
        {
            Label = label,
            TimeEnabled = true,
            FutureDateAllowed = false,
            SelectedDate = value.Date,
            SelectedTime = new TimeSpan(value.Hour, value.Minute, 0)
        };

        public string Label { get; set; }

        public bool IsRequired { get; set; }

        public bool FutureDateAllowed { get; set; } = true;

        public bool TimeEnabled { get; set; }

        public bool NullDateEnabled { get; set; }

        /// <summary>
        /// The time and "No Date" columns take space only when they are shown.
        /// </summary>
        public bool TimeColumnWidth => TimeEnabled;

        public bool NoDateColumnWidth => NullDateEnabled;

        public bool IsVisible
        {
            get { return _IsVisible; }
            set
            {
                _IsVisible = value;
                NotifyPropertyChanged("IsVisible");
            }
        }

        public bool NullDateSelected
        {
            get { return _NullDateSelected; }
            set
            {
                _NullDateSelected = value;
                NotifyPropertyChanged("NullDateSelected");
            }
        }

        public DateTime SelectedDate
        {
            get { return _SelectedDate; }
            set
            {
                _SelectedDate = value;
                NotifyPropertyChanged("SelectedDate");
            }
        }

        public TimeSpan SelectedTime
        {
            get { return _SelectedTime; }
            set
            {
                _SelectedTime = value;
                NotifyPropertyChanged("SelectedTime");
            }
        }

        public bool HasValue => !NullDateSelected;

        /// <summary>
        /// The chosen date, plus the chosen time when the time is shown.
        /// </summary>
        public DateTime SelectedDateTime => TimeEnabled ? SelectedDate.Date + SelectedTime : SelectedDate.Date;
    }
}
