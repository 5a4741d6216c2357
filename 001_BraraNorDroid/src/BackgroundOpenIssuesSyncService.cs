/*
 * Runs a one-off download of open issues on a thread-pool task when Android starts the service,
 * and cancels it through a shared token source when the service is destroyed. A failed download is
 * logged rather than rethrown. If the token was cancelled, the task posts a CancelledMessage on
 * the UI thread through MessagingCenter so that listeners can react.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using BraraNor.Logging;
using BraraNor.Messaging;
using BraraNor.Services;
using Xamarin.Forms;

namespace BraraNor.Droid
{
    [Service]
    public class BackgroundOpenIssuesSyncService : Service
    {
        private volatile CancellationTokenSource SyncCancelTokenSource = new CancellationTokenSource();

        public BackgroundOpenIssuesSyncService()
        {
        }

        public override IBinder OnBind(Intent intent)
        {
            // Returning null means clients cannot bind; the service can only be started.
            return null;
        }
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // Cancelling the token in OnDestroy stops the task from starting or the download.
            Task.Run(async () =>
            {
                try
                {
                    await DownloadService.Instance.GetOpenIssuesAsync(SyncCancelTokenSource.Token);
                }
                catch (Exception)
                {
                    await Log.Instance.Write("Issue download background task failed.");
                }
                finally
                {
                    // Checked after success and failure alike, so a cancelled run is reported
                    // through this message either way.
                    if (SyncCancelTokenSource.IsCancellationRequested)
                    {
                        var message = new CancelledMessage();
                        Device.BeginInvokeOnMainThread(
                            () => MessagingCenter.Send(message, nameof(CancelledMessage)));
                    }
                }
            }, SyncCancelTokenSource.Token);
            // Sticky asks Android to recreate the service after it is killed and call this method
            // again, typically with a null intent, which this method never reads.
            return StartCommandResult.Sticky;
        }
        public override void OnDestroy()
        {
            if (SyncCancelTokenSource != null)
            {
                SyncCancelTokenSource.Token.ThrowIfCancellationRequested();
                SyncCancelTokenSource.Cancel();
            }
            base.OnDestroy();
        }

    }
}
