/*
 * Menu entry with an icon, a target type, an optional command and up to two counters. The counters
 * are shown as one label such as " 3 / 2 ". Whether the entry is enabled depends on RequiresLogin
 * and the current login state. The constructor subscribes to the dispatcher's login and logout
 * events so that Enabled is re-read when that state changes.
 */
using System.Windows.Input;
using BraraNor.Services;

namespace BraraNor.ViewModel.ListItems
{
    public class MenuItemViewModel : BaseViewModel
    {
        private bool selected;
        private int secondCount;
        private int count;

		/// <summary>
		/// The counters are written to their backing fields here, so construction raises no change
		/// notification.
		/// </summary>
		public MenuItemViewModel(
				string icon, 
				string targetType, 
				string title, 
				int count = 0, 
				int secondCount = 0, 
				ICommand command = null, 
			    bool requiresLogin = false)
		{
            this.Icon = icon;
			this.TargetType = targetType;
			this.Title = title;
            this.count = count;
            this.secondCount = secondCount;
            RequiresLogin = requiresLogin;
            MenuItemCommand = command;

            // The dispatcher is a singleton, and these handlers hold a reference to this menu item
            // from it.
            BraraNor.Events.DispatcherService.Instance.LoginEvent += (sender, e) => { NotifyPropertyChanged("Enabled"); };
            BraraNor.Events.DispatcherService.Instance.LogoutEvent += (sender, e) => { NotifyPropertyChanged("Enabled"); };
		}
        
        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
                this.NotifyPropertyChanged("Selected");
            }
        }
        
        public bool Enabled
        {
            get
            {
                // Entries that do not require login are always enabled. The others are enabled
                // only while LoginService has a current account.
                return !RequiresLogin || (RequiresLogin && LoginService.Instance.CurrentAccount != null);
            }
        }

        public ICommand MenuItemCommand { get; set; }


        public string Icon { get; private set; }
        public string TargetType { get; private set; }
        /// <summary>
        /// True when either counter is positive, so a lone second count still shows the label.
        /// </summary>
        public bool ShowCount => Count > 0 || ShowSecondCount;

        public bool ShowSecondCount => SecondCount > 0; 

		public string CountLabel
		{
			get
			{
				if (!this.ShowCount) return string.Empty;

				// Count 3 and SecondCount 2 give " 3 / 2 ". Count 0 and SecondCount 2 give " 2 ".
				// Count 4 and SecondCount 0 give " 4 ". The surrounding spaces are always added.
				return string.Format(
                    " {0}{1}{2} ", 
				    (Count > 0) ? Count.ToString() : string.Empty,
                    (Count > 0 && SecondCount > 0) ? " / " : string.Empty,  
				    (SecondCount > 0) ? SecondCount.ToString() : string.Empty);
			}
		}

		public int Count
        {
            get
            {
                return count;
            }
            set
            {
                // Notifies only the derived properties, not "Count" itself.
                count = value;
                this.NotifyPropertyChanged("CountLabel");
                this.NotifyPropertyChanged("ShowCount");
            }
        }

		public int SecondCount
		{
			get
			{
				return secondCount;
			}
			set
			{
				secondCount = value;
				this.NotifyPropertyChanged("CountLabel");
				this.NotifyPropertyChanged("ShowCount");
				this.NotifyPropertyChanged("ShowSecondCount");
			}
		}

		public bool RequiresLogin
        {
            get;
			private set;
        }
  
    }
    
}
