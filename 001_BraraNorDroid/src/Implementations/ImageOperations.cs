/*
 * Image helpers for Android. Resize shrinks a picture file in place: it reads only the bounds,
 * decodes a power-of-two subsampled bitmap sized for phone or tablet, scales the longer side to a
 * length taken from the rescale mode, and overwrites the file with JPEG bytes. SaveToCameraRoll
 * copies a file into the public Pictures folder and adds a MediaStore record so gallery apps can
 * list it.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BraraNor.Interfaces;
using BraraNor.Droid.Implementations;
using BraraNor.Logging;

[assembly: Xamarin.Forms.Dependency(typeof(BraraNor.Droid.Implementations.ImageOperations))]
namespace BraraNor.Droid.Implementations
{
    public class ImageOperations : BraraNor.Interfaces.IImageOperations
    {

        #region Methods

        public void Resize(string imageFilePath, ImageOperationsRescaleMode rescaleMode)
        {
            // With InJustDecodeBounds set, DecodeFile returns no bitmap and only fills OutWidth
            // and OutHeight, which calculateInSampleSize needs before the real decode.
            var options = new BitmapFactory.Options { InJustDecodeBounds = true };

            BitmapFactory.DecodeFile(imageFilePath, options);

            //depending on a tablet or phone config, change the requested image size
            //tablets get a larger image to maintain a better crisper image
            int requestedImageSize = (Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Phone) ? 800 : 1024;
            // Phones ask for 800 pixels per side and other idioms for 1024; the sample size only
            // limits the decode, and the final size is set by the scaling step below.
            options.InSampleSize = calculateInSampleSize(options, requestedImageSize, requestedImageSize);

            // Decode bitmap with inSampleSize set
            options.InJustDecodeBounds = false;
            using (var imageBitmap = BitmapFactory.DecodeFile(imageFilePath, options))
            {
                byte[] imageBuffer = null;

                if (imageBitmap != null)
                {

                    // The Size is built as (bitmap height, bitmap width), so its Width holds the
                    // bitmap's height; the scaled values go to CreateScaledBitmap in swapped
                    // order, so the output keeps the bitmap's aspect ratio.
                    var imageSize = new System.Drawing.Size((int)imageBitmap.GetBitmapInfo().Height, (int)imageBitmap.GetBitmapInfo().Width);

                    //if rescale mode is not original size, resize to provided width (scaled)
                    if (rescaleMode != ImageOperationsRescaleMode.OriginalSize)
                    {
                        double scale = 1;
                        // The rescale mode's integer value is the target length in pixels for the
                        // longer side.
                        int width = (int)rescaleMode;

                        if ((int)rescaleMode == (int)ImageOperationsRescaleMode.ScreenWidthLarge ||
                            (int)rescaleMode == (int)ImageOperationsRescaleMode.ScreenWidthSmall)
                        {
                            float density = Android.App.Application.Context.Resources.DisplayMetrics.Density;

                            // The density factor is truncated to an int. Density 1.0 gives
                            // (int)0.5 = 0, so the fallback below restores the plain width; 3.0
                            // gives 1, leaving it unchanged; 4.0 gives 2, doubling it.
                            width = width * (int)(density * 0.5f);

                            //if no density, revert to the requested width
                            if (width == 0)
                            {
                                width = (int)rescaleMode;
                            }
                        }

                        // Determine scale
                        if (imageSize.Width >= imageSize.Height && imageSize.Width > width)
                        {
                            // For example, a bitmap of 2000 by 1500 with target 1000 gets scale
                            // 0.5 and becomes 1000 by 750. If neither side exceeds the target,
                            // scale stays 1 and the image is only re-encoded.
                            scale = (double)width / imageSize.Width;
                        }
                        else if (imageSize.Height >= imageSize.Width && imageSize.Height > width)
                        {
                            scale = (double)width / imageSize.Height;
                        }

                        var scaledWidth = (int)(scale * imageSize.Width);
                        var scaledHeight = (int)(scale * imageSize.Height);

                        // Create a new bitmap matching the scale determined above
                        using (var scaledBitmap = Bitmap.CreateScaledBitmap(imageBitmap, scaledHeight, scaledWidth, true))
                        {
                            // Write scaled bitmap to file, with some compression
                            using (var stream = new MemoryStream())
                            {
                                // Output is always JPEG at quality 90, whatever format the source
                                // file had.
                                scaledBitmap.Compress(Bitmap.CompressFormat.Jpeg, 90, stream);
                                imageBuffer = stream.ToArray();
                            }
                        }
                    }
                    else
                    {
                        //original size requested, do nothing.
                        return;
                    }
                }
                else
                {
                    // A null bitmap means the file could not be decoded, and the original file is
                    // left as it was.
                    BraraNor.Logging.Log.Instance.Write("Failed to scale image");
                    return;
                }

                //overwrite original image with new, scaled image
                File.WriteAllBytes(imageFilePath, imageBuffer);
            }
        }

        /// <summary>
        /// Returns the largest power of two that still keeps both halved sides at or above the
        /// requested size. Example: 4000 by 3000 with 800 requested gives halves of 2000 and 1500;
        /// the next step would need 750 to reach 800 and fails, so the result is 2 and the decode
        /// is 2000 by 1500.
        /// </summary>
        int calculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {

            // Raw height and width of image
            int height = options.OutHeight;
            int width = options.OutWidth;
            int inSampleSize = 1;

            if (height > reqHeight || width > reqWidth)
            {
                int halfHeight = height / 2;
                int halfWidth = width / 2;

                // Calculate the largest inSampleSize value that is a power of 2 and keeps both
                // height and width larger than the requested height and width.
                while ((halfHeight / inSampleSize) >= reqHeight
                    && (halfWidth / inSampleSize) >= reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            return inSampleSize;
        }

        /// <summary>
        /// Logs any exception from the copy or the MediaStore insert and returns false; otherwise
        /// returns true.
        /// </summary>
        public async Task<bool> SaveToCameraRoll(string imageFilePath)
        {

            try
            {
                ContentValues content = new ContentValues();
                Java.IO.File file = new Java.IO.File(imageFilePath);
                string filename = file.Name;
                Java.IO.File picturesRoot = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures);
                string insertedPath = System.IO.Path.Combine(picturesRoot.Path, filename);
                picturesRoot.Mkdir();
                // The copy replaces any file of the same name already in Pictures.
                if (File.Exists(insertedPath))
                {
                    File.Delete(insertedPath);
                }
                File.Copy(file.Path, insertedPath);
                // datetaken is milliseconds since the Unix epoch in UTC, and _data points the
                // MediaStore record at the copied file.
                content.Put("datetaken", (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds);
                content.Put("mime_type", "image/jpeg");
                content.Put("_data", insertedPath);
                Android.App.Application.Context.ContentResolver.Insert(MediaStore.Images.Media.ExternalContentUri, content);
                return true;
            }
            catch (Exception ex)
            {
                await BraraNor.Logging.Log.Instance.Write(ex.Message);
                return false;
            }
        }
		#endregion
    }
}
