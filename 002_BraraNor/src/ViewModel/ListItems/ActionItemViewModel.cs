/*
 * Builds a list-row view model from an ActionItem by copying its fields. It also resolves the
 * signed-in user's own progress on the item, but only when that user's contact is among the item's
 * assignees. The progress code is turned into a display label through the data dictionary under
 * "ACTION_ITEMS_PROGRESS". The creation and due-date texts are computed each time they are read,
 * from CreatedDate, TargetDate and the private creator name. Refresh reloads the item by Id
 * through the action item provider and reruns the same initialization.
 */
using System;
using System.Linq;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Logging;

namespace BraraNor.ViewModel.ListItems
{
    public class ActionItemViewModel : BaseViewModel
    {
        /// <summary>
        /// Set only by InitWithItem and read only by CreatedByNameDescription, so it never reaches
        /// the view on its own.
        /// </summary>
        private string CreatedByName;

        /// <summary>
        /// Required initialization constructor.
        /// </summary>
        /// <param name="item">Item.</param>
        public ActionItemViewModel(ActionItem item)
        {
            InitWithItem(item);
        }

        public int Id { get; set; }
        public string Description { get; set; }
       
        public DateTime CreatedDate { get; set; }

        public string CreatedDescription
        {
            get
            {
                // Joins the two parts with one space. The result has the shape "Created <month>
                // <day> <year> by <name>". When CreatedByName is null, String.Format prints it as
                // empty and the text ends with "by ".
                return String.Format("{0} {1}", CreatedDateDescription, CreatedByNameDescription);
            }
        }

        private string CreatedDateDescription
        {
            get
            {
                // "MMM d yyyy" gives the abbreviated month name of the current culture, the day
                // with no leading zero, and a four-digit year.
                return String.Format("Created {0}", CreatedDate.ToString("MMM d yyyy"));
            }
        }

        private string CreatedByNameDescription
        {
            get
            {
                return String.Format("by {0}", CreatedByName);
            }
        }

        public string DueShortMonth
        {
            get
            {
                // The abbreviated month is upper-cased for a calendar-style badge. The letters
                // depend on the current culture.
                return TargetDate.ToString("MMM").ToUpper();
            }
        }

        public string DueDay
        {
            get
            {
                // "dd" always gives two digits, so day 7 shows as "07".
                return TargetDate.ToString("dd");
            }
        }

        public DateTime TargetDate { get; set; }

        public string TargetDateDescription
        {
            get
            {
                // A month pattern of four or more M's gives the full month name. The day has no
                // leading zero.
                return String.Format("Due on {0}", TargetDate.ToString("MMMMM d yyyy"));
            }
        }

        public string Status { get; set; }

        public string ProgressLabel { get; set; }

        private string _ProgressCode;
        /// <summary>
        /// This is the only data property here that raises change notification on its own. The
        /// others rely on the blanket notification in Refresh.
        /// </summary>
        public string ProgressCode
        {
            get
            {
                return _ProgressCode;
            }
            set
            {
                _ProgressCode = value;
                NotifyPropertyChanged("ProgressCode");
            }
        }


        /// <summary>
        /// The progress fields are only touched when all of these hold: the item has assignees, an
        /// account is logged in, that account has a ContactId, and an assignee matches that
        /// contact. Otherwise ProgressCode and ProgressLabel keep whatever they held before. That
        /// is null on first construction, or the old values during Refresh.
        /// </summary>
        private void InitWithItem(ActionItem item)
        {
            Id = item.Id;           
            CreatedDate = item.CreatedDate;
            CreatedByName = item.CreatedByName;         
            Status = item.Status;
            TargetDate = item.TargetDate;                        
            Title = item.Title;
            Description = item.Description;

            if (item.Assignees != null)
            {
                var account = LoginService.Instance.CurrentAccount;
                if (account != null)
                {
                    if (account.ContactId.HasValue)
                    {
                        // If several assignees share the contact id, only the first one's progress
                        // is used.
                        var assignees = item.Assignees.Where(a => a.ContactID == account.ContactId.Value).ToArray();

                        if (assignees.Length > 0)
                        {
                            // A failure in the lookup is logged and swallowed. ProgressCode may
                            // already hold the new code while ProgressLabel keeps its old value.
                            try
                            {
                                this.ProgressCode = assignees[0].Progress;
                                using (var db = ServiceLocator.Current.Get<IDataDictionaryValueProvider>(true))
                                {
                                    var progressValue = db.SelectBy(this.ProgressCode, "ACTION_ITEMS_PROGRESS", null);
                                    // When the dictionary has no entry for the code, the raw code
                                    // is shown as the label.
                                    this.ProgressLabel = progressValue != null ? progressValue.Label : this.ProgressCode;
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Instance.LogException(ex);
                            }
                        }                        
                    }
                }
            }
        }

        /// <summary>
        /// Reads from the database synchronously on the calling thread. If no item with this Id
        /// exists, nothing is changed and no notification is raised.
        /// </summary>
        public void Refresh()
        {
            using (var db = ServiceLocator.Current.Get<IActionItemProvider>(true))
            {
                var item = db.SelectById(this.Id);
                if (item != null)
                {
                    InitWithItem(item);
                    // The fields are plain properties, so the bound row is told that all changed.
                    NotifyPropertyChanged(string.Empty);
                }
            }
        }
    }
}
