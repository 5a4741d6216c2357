/*
 * Row view model for an open issue. The constructor copies the issue's fields, pre-formats its
 * date two ways, and turns caller-supplied visibility flags into Visible* properties. Some of
 * those flags are further narrowed by whether the data is present. Most string getters return
 * empty instead of null. LoadThumbnailImage fills ThumbnailImage in one of two ways. If PhotoRow
 * has a local reduced-image path, the image comes from the photo folder. If not, and the device is
 * online, the reduced image is downloaded, saved locally, and its path is stored on PhotoRow
 * through the injected photo provider. If no bytes come back, HasThumbnailImage is cleared on the
 * main thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using BraraNor.Interfaces;
using BraraNor.ExtensionMethods;

namespace BraraNor.ViewModel.ListItems
{
    public class OpenIssuesListItemViewModel : BaseViewModel
    {
        private int[] PhotoIds;
        /// <summary>
        /// Written directly in the constructor, so setting the initial value raises no
        /// notification.
        /// </summary>
        private bool _Corrected;

        public IPhotoProvider PhotoProvider { get; private set; }

        private string _Comments;

        private string _ProjectTitle;
        private string _Segment;
        private string _Company;
        private string _Contact;
        private string _Subcategory;
        private string _SeverityCode;
        /// <summary>
        /// Date as string MM/dd/yyyy
        /// </summary>
        private string _Date;
        /// <summary>
        /// Date as string MMMM yyyy
        /// </summary>
        private string _DateMonthAndYear;
        private string _Inspector;
        private string[] _SecondaryInspector;

        /// <summary>
        /// photodb is kept for saving PhotoRow after a download. photoRow may be null, which turns
        /// the photo off.
        /// </summary>
        public OpenIssuesListItemViewModel(IPhotoProvider photodb, Issue issue, bool visibleProject, 
                                                                                 bool visibleSegment, 
                                                                                 bool visibleCompany,
                                                                                 bool visibleContact, 
                                                                                 bool visibleSubcategory, 
                                                                                 bool visibleDate, 
                                                                                 bool visibleAuditor,
                                                                                 bool secondaryInspectorsEnabled,
                                                                                 bool visiblePhoto,
                                                                                 bool visibleIssueId,
                                                                                 Photo photoRow)
        {
            PhotoProvider = photodb;

            this.IssueId = issue.Id;

            this._Corrected = issue.IsCorrected;
            this.ProjectTitle = issue.ProjectTitle;
            this.Segment = issue.SegmentName;
            this.Company = issue.ContractorName;
            this.Contact = issue.ContactName;
            this.Subcategory = issue.SubCategoryLabel;
            this.SeverityCode = issue.SeverityCode;
            this.SeverityValue = issue.SeverityValue;
            this.Comments = issue.Comments;
            this.DateValue = issue.InspectionDate;
            // The "/" in this pattern is replaced by the current culture's date separator, so the
            // text is not always slash-separated.
            this.Date = issue.InspectionDate.ToString("MM/dd/yyyy");

            // Four or more M's give the full month name, followed by the four-digit year.
            this.DateMonthAndYear = issue.InspectionDate.ToString("MMMMM yyyy");

            this.Inspector = issue.InspectorName;
            // With secondary inspectors disabled, the array is empty and VisibleSecondaryInspector
            // stays false.
            this.SecondaryInspector = (secondaryInspectorsEnabled) ? issue.SecondaryInspectorName : new string[0];

            this.VisibleIssueId = visibleIssueId;
            this.VisibleProject = visibleProject;
            // The Segment getter never returns null, so the extension call always gets a string.
            this.VisibleSegment = visibleSegment && Segment.IsNotEmpty();
            this.VisibleCompany = visibleCompany;
            // The contact is hidden when it is empty, even if the caller asked to show it.
            this.VisibleContact = visibleContact && !string.IsNullOrEmpty(Contact);
            this.VisibleSubcategory = visibleSubcategory;
            // The photo area is hidden when there is no photo row, whatever the caller asked for.
            this.VisiblePhoto = visiblePhoto && photoRow != null;
            this.VisibleDate = visibleDate;
            this.VisibleInspector = visibleAuditor;

		    this.PhotoRow = photoRow;
            // Starts true only when the row has a reduced-resolution URL. LoadThumbnailImage may
            // later set it to false.
            _HasThumbnailImage = (this.PhotoRow != null && this.PhotoRow.imageReducedResUrl.IsNotEmpty());
        }

        public Photo PhotoRow
        {
            get;
            private set;
        }

        public int IssueId { get; set; }

        public bool Corrected
        {
            get
            {
                return _Corrected;
            }
            set
            {
                _Corrected = value;
                this.NotifyPropertyChanged("Corrected");
            }
        }

        /// <summary>
        /// Unlike the other text properties, this can return null. VisibleComments treats null and
        /// empty the same.
        /// </summary>
        public string Comments { 
            get
            {
                return _Comments;
            }
            set
            {
                _Comments = value;
            }
        }

        public string ProjectTitle
        {
            get
            {
                // The text getters of this row return empty in place of null, so bindings and
                // length checks never see null.
                return _ProjectTitle ?? string.Empty;
            }
            set
            {
                _ProjectTitle = value;
            }
        }

        public string Segment
        {
            get
            {
                return _Segment ?? string.Empty;
            }
            set
            {
                _Segment = value;
            }
        }

        public string Company
        {
            get
            {
                return _Company ?? string.Empty;
            }
            set
            {
                _Company = value;
            }
        }

        public string Contact
        {
            get
            {
                return _Contact ?? string.Empty;
            }
            set
            {
                _Contact = value;
            }
        }

        public string Subcategory
        {
            get
            {
                return _Subcategory ?? string.Empty;
            }
            set
            {
                _Subcategory = value;
            }
        }

        public string SeverityCode {
            get
            {
                return _SeverityCode ?? string.Empty;
            }
            set
            {
                _SeverityCode = value;
            }
        }

        /// <summary>
        /// Has no null fallback and may be null.
        /// </summary>
        public string SeverityValue { get; set; }

        public string Date {
            get
            {
                return _Date ?? string.Empty;
            }
            set
            {
                _Date = value;
            }
        }

        public string DateMonthAndYear {
            get {
                return _DateMonthAndYear ?? string.Empty;
            }
            set {
                _DateMonthAndYear = value;
            }
        }

        public DateTime DateValue
        {
            get;
            set;
        }

        public string DateYYYYMMDD
        {
            get
            {
                // Eight digits in year, month, day order, so ordering these strings matches
                // ordering the dates.
                return DateValue.ToString("yyyyMMdd");
            }
        }

        public string Inspector {
            get
            {
                return _Inspector ?? string.Empty;
            }
            set
            {
                _Inspector = value;
            }
        }

        /// <summary>
        /// Can be null when the issue carries no secondary inspector names.
        /// SecondaryInspectorsCommaDelimited guards against that.
        /// </summary>
        public string[] SecondaryInspector
        {
            get
            {
                return _SecondaryInspector;
            }
            set
            {
                _SecondaryInspector = value;
            }
        }

        public string SecondaryInspectorsCommaDelimited
        {
            get
            {
                // ["A", "B"] gives "A, B". Null or an empty array gives "".
                if (SecondaryInspector != null && SecondaryInspector.Length > 0)
                    return string.Join(", ", SecondaryInspector);
                return string.Empty;
            }
        }

        public bool VisibleSecondaryInspector
        {
            get
            {
                // Shown only when the primary inspector is shown and at least one secondary name
                // joins to non-empty text.
                if (VisibleInspector && SecondaryInspectorsCommaDelimited.Length > 0)
                    return true;
                return false;
            }
        }

        public bool VisibleIssueId
        {
            get;
            set;
        }

        public bool VisibleProject { get; set;  }
        public bool VisibleSegment { get; set; }
        public bool VisibleCompany { get; set; }
        public bool VisibleContact { get; set; }
        public bool VisibleSubcategory { get; set; }
        public bool VisibleComments { get { return !string.IsNullOrEmpty(Comments); } }
        /// <summary>
        /// True if either the date or the inspector is shown, so the row they share appears when at
        /// least one of them does.
        /// </summary>
        public bool VisibleDateOrAuditor { get { return VisibleDate || VisibleInspector; } }

        public bool VisibleDate {get; set; }
        public bool VisibleInspector { get; set; }

        public bool VisiblePhoto { get; set; }

        private bool _HasThumbnailImage;
        public bool HasThumbnailImage
        {
            get
            {
                return _HasThumbnailImage;
            }
            set
            {
                _HasThumbnailImage = value;
                NotifyPropertyChanged("HasThumbnailImage");
            }
        }

        private ImageSource _ThumbnailImage;
        public ImageSource ThumbnailImage
        {
            get
            {
                return _ThumbnailImage;
            }
            set
            {
                _ThumbnailImage = value;
                NotifyPropertyChanged("ThumbnailImage");
            }
        }

        /// <summary>
        /// Looked up once from DependencyService on first use and reused by later loads on this
        /// item.
        /// </summary>
        IConnectivity Connection;

        /// <summary>
        /// Requires PhotoRow to be non-null, since it is dereferenced at once. If the token is
        /// already cancelled, it throws before any work is done.
        /// </summary>
        public async Task LoadThumbnailImage(CancellationToken ct)
        {
            if (ct.IsCancellationRequested)
                ct.ThrowIfCancellationRequested();

            if (PhotoRow.imageReducedResLocalPath.IsNotEmpty())
            {
                // Reads the stored bytes from the photo folder using the path kept on PhotoRow.
                var image = ServiceLocator.Current.Get<IStorageService>().GetFromPhotoFolder(PhotoRow.imageReducedResLocalPath);
                if (image != null && image.Length > 0)
                {
                    // The factory builds a new MemoryStream over the same array each time the
                    // image source is opened, so the image can be read more than once.
                    ThumbnailImage = ImageSource.FromStream(() => { return new System.IO.MemoryStream(image); });
                }
                else
                {
                    // Queued on the main thread so the bound view updates there. ThumbnailImage is
                    // left unchanged.
                    Device.BeginInvokeOnMainThread(() => { HasThumbnailImage = false; });
                }
            }
            else
            {
                if(Connection == null)
                {
                    Connection = DependencyService.Get<IConnectivity>();

                }
                // When offline, nothing changes and HasThumbnailImage keeps its value.
                if (Connection.IsInternetAvailable())
                {
                    try
                    {
						// Only TaskCanceledException is swallowed here. Any other failure from the
						// download, the storage service or the save passes to the caller.
						var image = await DownloadService.Instance.FetchImageFromWebAsync(PhotoRow.imageReducedResUrl, ct);
						if (image != null && image.Length > 0)
						{
						    // The bytes are written under a name starting "issue_reduced_", and
						    // the returned name becomes the local path.
						    var localpath = ServiceLocator.Current.Get<IStorageService>().SavePhotoAndGetFileName(image, "issue_reduced_");
						    // Set before saving, so later loads take the local branch and skip the
						    // download.
						    PhotoRow.imageReducedResLocalPath = localpath;

						    try
						    {
							    // Save's return value is stored as the row's Id.
							    PhotoRow.Id = PhotoProvider.Save(PhotoRow);
						    }
						    catch (ObjectDisposedException)
						    {
							    // If the injected provider has already been disposed, a
							    // short-lived provider saves the row instead.
							    using (var db = ServiceLocator.Current.Get<IPhotoProvider>(true))
							    {
								    PhotoRow.Id = db.Save(PhotoRow);
							    }
						    }

						    ThumbnailImage = ImageSource.FromStream(() => new System.IO.MemoryStream(image));
					    }
					    else
					    {
						    Device.BeginInvokeOnMainThread(() => { HasThumbnailImage = false; });
					    }
                    }
                    catch (TaskCanceledException)
                    {

                    }

                }
            }
        }
    }
}
