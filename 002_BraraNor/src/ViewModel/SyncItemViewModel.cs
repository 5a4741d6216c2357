/*
 * Represents one step of a sync run, with a priority, a description and a status. Run awaits the
 * step's async delegate and moves the status to Processing, then to Success or Error.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BraraNor.ViewModel
{
    public class SyncItemViewModel : BaseViewModel
    {
        readonly Func<Task> Action;

        public SyncItemViewModel(int priority, string description, Func<Task> action, SyncItemStatus status = SyncItemStatus.None)
        {
            Action = action;
            Priority = priority;
            Description = description;
            Status = status;
            // Spaces become underscores; for example, "Upload photos" gives "Upload_photos".
            QaIdentifier = description.Replace(' ', '_');
        }

        public int Priority { get; set; }

        public string Description { get; set; }

        public SyncItemStatus Status
        {
            get => _Status;
            set {
                _Status = value;
                NotifyPropertyChanged(nameof(Status));
            }
        }
        private SyncItemStatus _Status;

        public async Task Run()
        {
            try
            {
                // Status changes are posted to the main thread without waiting. The delegate
                // itself runs on the caller's context.
                Device.BeginInvokeOnMainThread(() => {
                    Status = SyncItemStatus.Processing;
                });

                await Action.Invoke();

                Device.BeginInvokeOnMainThread(() => {
                    Status = SyncItemStatus.Success;
                });
            }
            catch (Exception ex)
            {
                // The status is set to Error and the exception is then rethrown, so the caller
                // still receives it.
                Device.BeginInvokeOnMainThread(() => {
                    Status = SyncItemStatus.Error;
                });

                throw ex;
            }
        }
    }
}
