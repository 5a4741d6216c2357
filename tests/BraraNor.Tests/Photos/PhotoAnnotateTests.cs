using System.IO;
using AndroidDevice;
using BraraNor.Tests.Web;
using BraraNor.Utility;
using Xunit;

namespace BraraNor.Tests.Photos
{
    public class PhotoAnnotateTests : System.IDisposable
    {
        public void Dispose()
        {
            Xamarin.Forms.DependencyService.Register<ISettingsStore, Core.FileSettingsStore>();
        }

        [Fact]
        public void UnsafeObservation_TakesAPhoto_ItsOptionsOpenTheAnnotatePage()
        {
            using var server = new ZoneServer();
            using var device = server.StartLoggedIn();
            device.Run("menu");
            device.Run("tap Inspections");
            device.Run("tap NewInspection");
            device.Run("tap Required");
            device.Run("tap Harbor View Tower");
            device.Run("tap StartInspectionButton");
            device.Run("tap Required");
            device.Run("tap Apex Electrical");
            device.Run("tap ParentCategoryFrame @ Personal protective equipment");
            device.Run("tap UnSafeButton @ Hard hats");

            var jpeg = Path.Combine(device.DataDir, "..", "taken.jpg");
            var picture = Android.Graphics.Bitmap.CreateBitmap(40, 30, Android.Graphics.Bitmap.Config.Argb8888);
            new Android.Graphics.Canvas(picture).DrawColor(Android.Graphics.Color.White);
            using (var file = File.Create(jpeg))
            {
                picture.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 90, file);
            }
            Assert.Contains("[PhotoOptionsPopupPage]", device.Run("tap ObservedPhotoButton"));
            device.Run("tap PhotoTake");
            device.Run("photo " + jpeg);
            var options = device.Run("tap ObservedPhotoButton");
            Assert.Contains("[View] #PhotoView", options);
            Assert.Contains("[Remove] #PhotoRemove", options);
            Assert.Contains("=== modal: Observed Photo [PhotoAnnotatePage] (top)", device.Run("tap PhotoAnnotate"));
            device.Run("tap AnnotateBlue");
            device.Run("tap AnnotateText");
            Assert.Contains("Entry #AnnotateNote (Note): Loose strap", device.Run("enter AnnotateNote Loose strap"));
            Assert.Contains("[ObservationDetailsPage] (top)", device.Run("back"));
        }
    }
}
