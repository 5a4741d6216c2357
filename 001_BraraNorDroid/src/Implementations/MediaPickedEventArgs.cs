/*
 * Holds the outcome of one media pick request, matched by RequestId: an error, a cancellation or a
 * picked file. ToTask turns that outcome into a finished Task.
 */
using System;
using System.Threading.Tasks;

using XLabs.Platform.Services.Media;

namespace BraraNor.Droid.Implementations
{
    internal class MediaPickedEventArgs : EventArgs
	{
		public MediaPickedEventArgs(int id, Exception error)
		{
			if (error == null)
			{
				throw new ArgumentNullException("error");
			}

			RequestId = id;
			Error = error;
		}

		/// <summary>
		/// Media may be null only when the request was cancelled; the error constructor always
		/// needs a non-null exception.
		/// </summary>
		public MediaPickedEventArgs(int id, bool isCanceled, MediaFile media = null)
		{
			RequestId = id;
			IsCanceled = isCanceled;
			if (!IsCanceled && media == null)
			{
				throw new ArgumentNullException("media");
			}

			Media = media;
		}

		public int RequestId { get; private set; }

		public bool IsCanceled { get; private set; }

		public Exception Error { get; private set; }

		public MediaFile Media { get; private set; }

		public Task<MediaFile> ToTask()
		{
			// The source completes at once, so awaiting the task returns, throws or is cancelled
			// immediately.
			var tcs = new TaskCompletionSource<MediaFile>();

			if (IsCanceled)
			{
				tcs.SetCanceled();
			}
			else if (Error != null)
			{
				tcs.SetException(Error);
			}
			else
			{
				tcs.SetResult(Media);
			}

			return tcs.Task;
		}
    } //MediaPickedEventArgs
} //BraraNor.Droid.Implementations
