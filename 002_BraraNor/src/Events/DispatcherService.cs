using System;
using BraraNor.Messaging;
using Xamarin.Forms;

namespace BraraNor.Events
{
    /// <summary>
    /// App-wide events that screens subscribe to, so one part of the app can tell the others that
    /// something changed without knowing who listens.
    /// </summary>
    public class DispatcherService
    {
        private static readonly DispatcherService instance = new DispatcherService();

        public static DispatcherService Instance => instance;

        private DispatcherService()
        {
        }

        public event EventHandler LoginEvent;
        public event EventHandler LogoutEvent;
        public event EventHandler SyncEvent;
        public event EventHandler IssueUploadCompleted;
        public event EventHandler IssueDownloadStarted;
        public event EventHandler IssueDownloadCompleted;
        public event EventHandler IssueDownloadFailed;
        public event EventHandler IssueModifiedEvent;
        public event EventHandler InspectionListChangeEvent;
        public event EventHandler IncidentListChangeEvent;
        public event EventHandler<SsoFailedEventArgs> SsoFailedEvent;
        public event EventHandler JhaCollectionChangedEvent;
        public event EventHandler PttCollectionChangedEvent;
        public event EventHandler<ValuePickerValueChangedEventArgs> ValuePickerValueChangedEvent;
        public event EventHandler<ScoreElementChildValueChangedEventArgs> ScoreElementChildValueChangedEvent;
        public event EventHandler<int> QRCodeEvent;

        /// <summary>
        /// An open issue was corrected or commented on this device; the argument names it.
        /// </summary>
        public void OnIssueModified(object sender, BraraNor.ViewModel.Events.IssueModifiedEventArgs e)
        {
            IssueModifiedEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// A user logged in: the menu shows them and the first sync starts.
        /// </summary>
        public void OnLogin(object sender, EventArgs e)
        {
            LoginEvent?.Invoke(sender, e);
        }

        public void OnLogout(object sender, EventArgs e)
        {
            LogoutEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// A single sign-on attempt failed; the menu tells the user why.
        /// </summary>
        public void OnSsoFailed(object sender, SsoFailedEventArgs e)
        {
            SsoFailedEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Notify all Observation View Models to do a full reload.
        /// </summary>
        public void OnSyncEvent(object sender, EventArgs e)
        {
            SyncEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Notify all Issue View Models to do a full reload: the platform runs the open issues
        /// download in the background, which raises IssueDownloadStarted/Completed/Failed.
        /// </summary>
        public void OnIssueSyncRequested(object sender, EventArgs e)
        {
            MessagingCenter.Send(new StartLongRunningTaskMessage(), "OpenIssuesSync");
        }

        /// <summary>
        /// The open issues download began: the list shows that it is fetching.
        /// </summary>
        public void OnIssueDownloadStarted(object sender, EventArgs e)
        {
            IssueDownloadStarted?.Invoke(sender, e);
        }

        /// <summary>
        /// The open issues download stored the server's issues: lists and counts reload.
        /// </summary>
        public void OnIssueDownloadCompleted(object sender, EventArgs e)
        {
            IssueDownloadCompleted?.Invoke(sender, e);
        }

        public void OnIssueDownloadFailed(object sender, EventArgs e)
        {
            IssueDownloadFailed?.Invoke(sender, e);
        }

        /// <summary>
        /// The issues changed on this device were sent: the menu's counts change.
        /// </summary>
        public void OnIssueUploadCompleted(object sender, EventArgs e)
        {
            IssueUploadCompleted?.Invoke(sender, e);
        }

        /// <summary>
        /// The argument is the QR code's inspection group id.
        /// </summary>
        public void OnQRCodeDetected(object sender, int groupId)
        {
            QRCodeEvent?.Invoke(sender, groupId);
        }

        /// <summary>
        /// An inspection was saved or deleted on this device: the menu's unsynced count changes.
        /// </summary>
        public void OnInspectionListChanged(object sender, EventArgs e)
        {
            InspectionListChangeEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// An incident was saved, deleted or uploaded: the incident list and the menu count change.
        /// </summary>
        public void OnIncidentListChanged(object sender, EventArgs e)
        {
            IncidentListChangeEvent?.Invoke(sender, e);
        }

        public void InvokeJhaCollectionChanged(object sender, EventArgs e)
        {
            JhaCollectionChangedEvent?.Invoke(sender, e);
        }

        public void InvokePttCollectionChanged(object sender, EventArgs e)
        {
            PttCollectionChangedEvent?.Invoke(sender, e);
        }

        public void InvokeValuePickerValueChanged(object sender, ValuePickerValueChangedEventArgs e)
        {
            ValuePickerValueChangedEvent?.Invoke(sender, e);
        }

        public void InvokeScoreElementChildValueChanged(object sender, ScoreElementChildValueChangedEventArgs e)
        {
            ScoreElementChildValueChangedEvent?.Invoke(sender, e);
        }
    }
}
