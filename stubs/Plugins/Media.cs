// Stands in for Plugin.Media (Xam.Plugin.Media): the device's camera and gallery. The picture they give is the file
// the device was handed by its `photo` command (CrossMedia.DevicePhoto); taking or picking waits for it while the
// camera or gallery is open, and leaving them gives null as the real plugin does.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
        /// <summary>
        /// Folder under the app's Pictures folder the photo is stored in.
        /// </summary>
        public string Directory { get; set; }
    }

    /// <summary>
    /// A picture taken or picked: a file on the device.
    /// </summary>
    public class MediaFile : IDisposable
    {
        readonly string path;

        public MediaFile(string path)
        {
            this.path = path;
        }

        public Stream GetStream() => File.OpenRead(path);

        public void Dispose()
        {
        }
    }

    public interface IMedia
    {
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        Task<MediaFile> PickPhotoAsync();
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        static readonly object device = new object();
        static string photo;
        static TaskCompletionSource<string> open;

        public static IMedia Current { get; } = new DeviceMedia();

        /// <summary>
        /// Device hook: true while the camera or gallery is open and waits for a picture.
        /// </summary>
        public static bool IsOpen
        {
            get
            {
                lock (device)
                {
                    return open != null;
                }
            }
        }

        /// <summary>
        /// Device hook: the picture the camera takes (or the gallery holds), a file. An open camera or gallery takes
        /// it at once; otherwise the next one does.
        /// </summary>
        public static void DevicePhoto(string path)
        {
            lock (device)
            {
                photo = path;
                Deliver();
            }
        }

        /// <summary>
        /// Device hook: the user leaves the camera or gallery; it gives no picture.
        /// </summary>
        public static void Cancel()
        {
            lock (device)
            {
                open?.TrySetResult(null);
                open = null;
            }
        }

        static Task<string> Open()
        {
            lock (device)
            {
                open?.TrySetResult(null);
                open = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
                var task = open.Task;
                Deliver();
                return task;
            }
        }

        static void Deliver()
        {
            if (open != null && photo != null)
            {
                open.TrySetResult(photo);
                open = null;
                photo = null;
            }
        }

        class DeviceMedia : IMedia
        {
            /// <summary>
            /// The photo is stored as the camera app does: under Pictures/Directory in the app's private folder.
            /// </summary>
            public async Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
            {
                string taken = await Open();
                if (taken == null)
                {
                    return null;
                }
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "Pictures", options?.Directory ?? "");
                Directory.CreateDirectory(folder);
                string stored = Path.Combine(folder, Path.GetFileName(taken));
                File.Copy(taken, stored, true);
                return new MediaFile(stored);
            }

            public async Task<MediaFile> PickPhotoAsync()
            {
                string picked = await Open();
                return picked == null ? null : new MediaFile(picked);
            }
        }
    }
}
