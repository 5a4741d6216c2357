/*
 * Drives a contact form whose mode, Feedback, Issue or any other, sets the title, field labels,
 * required fields and whether diagnostic attachments are offered. Send checks the form, shows a
 * loading popup and creates a ticket through UploadService. For an Issue with attachments switched
 * on, it also zips the local database folder and the photo folder and uploads them with the log
 * file to that ticket. On success it closes the popup and the page; an exception closes a popup,
 * is logged and shows a generic error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using BraraNor.Interfaces;
using BraraNor.Logging;
using BraraNor.Model.Authentication;
using BraraNor.Services;
using BraraNor.Utility;
using Xamarin.Forms;

namespace BraraNor.ViewModel
{
    public class SupportContactViewModel : BaseViewModel
    {
        public SupportContactViewModel(SupportContactMode mode, UserAccount user)
        {
            Mode = mode;
            // Any mode other than Feedback or Issue gets the "Contact Us" title.
            Title = mode == SupportContactMode.Feedback ? "Send Feedback" : mode == SupportContactMode.Issue ? "Report a Problem" : "Contact Us";

            // With no user, From starts empty and must be typed in before Send accepts the form.
            if (user != null)
                From = user.ContactName;

            if (mode == SupportContactMode.Feedback)
            {
                // Only Feedback fills in Subject; every other mode leaves it empty for the user to
                // enter.
                Subject = "Feedback";
                AttachFilesVisible = false;
                BodyCaption = "Enter feedback here";
            }
            else
            {
                // Attachments start switched on only for Issue. Send attaches files only in Issue
                // mode, whatever the toggle shows in other modes.
                AttachFiles = mode == SupportContactMode.Issue;
                AttachFilesVisible = true;
                BodyCaption = "Describe your problem";
            }
        }

        public SupportContactMode Mode { get; private set; }

        public bool AttachFilesVisible { get; private set; }

        public string From { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public string Phone { get; set; }

        /// <summary>
        /// The asterisk marks phone and e-mail as required in Issue mode, in line with the Send
        /// check that needs at least one of them.
        /// </summary>
        public string PhoneLabel => $"Phone{(Mode == SupportContactMode.Issue ? " *" : string.Empty)}";

        public string EmailLabel => $"E-mail{(Mode == SupportContactMode.Issue ? " *" : string.Empty)}";

        public string Email { get; set; }

        public bool BodyPlaceholderVisible {
            get {
                return _BodyPlaceholderVisible;
            }
            set {
                _BodyPlaceholderVisible = value;
                NotifyPropertyChanged(nameof(BodyPlaceholderVisible));
            }
        }

        private bool _BodyPlaceholderVisible = true;

        public bool AttachFiles { get; set; }

        public CommentsPickerViewModel BodyViewModel {
            get {
                // Built on first read from BodyCaption, which the constructor has already set. The
                // 255 is passed through to CommentsPickerViewModel unchanged.
                return _BodyViewModel ?? (_BodyViewModel = new CommentsPickerViewModel(BodyCaption, string.Empty, true, NavigationDelegate, null, 255));
            }
        }

        /// <summary>
        /// The command is created once and cached.
        /// </summary>
        public ICommand SendCommand => _SendCommand ?? (_SendCommand = GetCommand(Send));

        private CommentsPickerViewModel _BodyViewModel;
        private readonly string BodyCaption;
        private ICommand _SendCommand;

        private async Task Send()
        {
            try
            {
                // Gathers the names of missing fields, one per line; an empty builder means the
                // form passes. For example, Issue mode with no phone, no e-mail and no body lists
                // "Phone or Email" and the body caption in the alert.
                var messages = new StringBuilder();
                if (string.IsNullOrWhiteSpace(From))
                {
                    messages.AppendLine("From");
                }

                if (string.IsNullOrWhiteSpace(Subject))
                {
                    messages.AppendLine("Subject");
                }

                if ((Mode == SupportContactMode.Issue) && string.IsNullOrWhiteSpace(Phone) && string.IsNullOrWhiteSpace(Email))
                {
                    messages.AppendLine("Phone or Email");
                }

                if (!BodyViewModel.HasValue)
                {
                    messages.AppendLine(BodyCaption);
                }

                if (messages.Length == 0)
                {
                    // Only the non-feedback message mentions a long wait, and only when
                    // AttachFiles is on.
                    var loadingMessage = Mode == SupportContactMode.Feedback ? "Sending feedback..." : $"Sending support request, please wait. {(AttachFiles ? "This may take several minutes. Please avoid turning off the device." : string.Empty)}\n";

                    await NavigationDelegate.PushPopupAsync("BraraNor.View.LoadingPopupPage", new LoadingPopupViewModel() { Text = loadingMessage }, NavigationDelegate);
                    await Task.Delay(1000);

                    // The contact line joins the phone part and the e-mail part with a space, so
                    // with only an e-mail it begins with a space. The last argument is FEEDBACK
                    // for Feedback and SUPPORT for every other mode.
                    var ticketId = await UploadService.Instance.CreateJiraTicket(From, Subject, BodyViewModel.Value,
                        $"{(!string.IsNullOrWhiteSpace(Phone) ? "Phone: " + Phone : string.Empty)} {(!string.IsNullOrWhiteSpace(Email) ? "Email: " + Email : string.Empty)}", Mode == SupportContactMode.Feedback ? "FEEDBACK" : "SUPPORT");
                    await Task.Delay(100);
                    if ((Mode == SupportContactMode.Issue) && AttachFiles)
                    {
                        // Keys are attachment file names and values are file bytes. The log goes
                        // in first, then the zipped database and the zipped photos.
                        var fileDict = new Dictionary<string, byte[]>();

                        // log file
                        fileDict.Add("log.txt", await Log.Instance.GetLogFileBytes());

                        // DB file
                        var storage = DependencyService.Get<IStorage>();
                        var zipper = DependencyService.Get<IZip>();
                        var dbFolder = System.IO.Path.Combine(storage.DocumentDirectoryPath, "Lex.Db", "GarnoTecLexDB");
                        var dbFileList = storage.GetFilePathsInDirectory(dbFolder);
                        // The database zip is made before the try, so only failures after this
                        // point reach the cleanup below.
                        var zippedDbPath = zipper.Create("lexdb", dbFileList);
                        string zippedPhotosPath = null;
                        try
                        {
                            var dbFileBytes = storage.GetBytesFromPath(zippedDbPath);
                            fileDict.Add(System.IO.Path.GetFileName(zippedDbPath), dbFileBytes);

                            // Images
                            var photoFileList = storage.GetFilePathsInDirectory(storage.PhotoDirectoryPath);
                            zippedPhotosPath = zipper.Create("images", photoFileList);
                            var photoFileBytes = storage.GetBytesFromPath(zippedPhotosPath);
                            fileDict.Add(System.IO.Path.GetFileName(zippedPhotosPath), photoFileBytes);

                            // All three files are uploaded in one call against the ticket id
                            // returned above.
                            await UploadService.Instance.AddJiraAttachment(ticketId, fileDict);
                        }
                        finally
                        {
                            // Clean up
                            fileDict.Clear();
                            // The temporary zips are deleted whether or not the upload succeeded;
                            // a zip that was never made has a null path, which DeleteFile skips.
                            storage.DeleteFile(zippedDbPath);
                            storage.DeleteFile(zippedPhotosPath);
                        }
                    }

                    // The loading popup closes before the confirmation alert, and the contact page
                    // is popped after it.
                    await NavigationDelegate.PopPopupAsync();
                    await Task.Delay(500);

                    var messageText = Mode == SupportContactMode.Feedback ? "Thank you for your feedback! We appreciate any and all feedback from our users." : "You will be contacted soon regarding your issue.";
                    await NavigationDelegate.ShowAlert("Message Sent", messageText, "Okay");
                    await Task.Delay(500);
                    await NavigationDelegate.PopAsync(false);
                    await Task.Delay(500);
                }
                else
                {
                    // A failed check shows the collected list and leaves the page open with its
                    // input intact.
                    await NavigationDelegate.ShowAlert("Please complete:", messages.ToString(), "Okay");
                }
            }
            catch (Exception ex)
            {
                // Closes the loading popup, logs the error and tells the user it was not sent; if
                // the popup was never pushed this pops another popup.
                await NavigationDelegate.PopPopupAsync();
                await Log.Instance.LogException(ex);
                await ShowAlert(LabelService.Instance.GetLabel("UnexpectedErrorMessage"));
            }
        }
    }
}
