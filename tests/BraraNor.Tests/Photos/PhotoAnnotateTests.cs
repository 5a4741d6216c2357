/*
 * Tests photo annotation on a device and the parts it rests on: the edit file that keeps strokes
 * and a note beside a photo, and the resize step. The device test takes a small white photo for an
 * unsafe observation, draws, adds a note and saves. It then checks that the stored image has 800
 * pixels on its longer side with blue from the stroke, and that the edit file holds exactly two
 * strokes. It reopens the edit, saves the observation, annotates again and syncs, expecting the
 * server's single image to match an annotated file. Jpeg writes the white pictures both device and
 * resize tests use.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AndroidDevice;
using Android.Graphics;
using BraraNor.Droid;
using BraraNor.Droid.Implementations;
using BraraNor.Interfaces;
using BraraNor.Tests.Core;
using BraraNor.Tests.Web;
using BraraNor.Utility;
using Newtonsoft.Json;
using Xunit;
using Path = System.IO.Path;

namespace BraraNor.Tests.Photos
{
    public class PhotoAnnotateTests
    {
        [Fact]
        public async System.Threading.Tasks.Task UnsafeObservation_PhotoAnnotated_IsStoredShrunkWithTheStroke_ItsEditReopensOnceSaved_AndTheSyncSendsItOnce()
        {
            using var server = new ZoneServer();
            using var device = server.StartLoggedIn();
            ZoneServer.StartInspection(device, "Harbor View Tower");
            device.Run("tap Required");
            device.Run("tap Apex Electrical");
            device.Run("tap ParentCategoryFrame @ Personal protective equipment");
            device.Run("tap UnSafeButton @ Hard hats");

            // A white picture, 40 x 30: the screen turns for it, and the drawing shows it from x 396 to 1524.
            var jpeg = Jpeg(Path.Combine(device.DataDir, "..", "taken.jpg"), 40, 30);
            // With no photo yet, tapping the button opens the photo options popup to take one.
            Assert.Contains("[PhotoOptionsPopupPage]", device.Run("tap ObservedPhotoButton"));
            device.Run("tap PhotoTake");
            device.Run("photo " + jpeg);
            // With a photo taken, the same button now offers view and remove.
            var options = device.Run("tap ObservedPhotoButton");
            Assert.Contains("[View] #PhotoView", options);
            Assert.Contains("[Remove] #PhotoRemove", options);
            Assert.Contains("=== modal: Observed Photo [PhotoAnnotatePage] (top)", device.Run("tap PhotoAnnotate"));
            device.Run("tap AnnotateBlue");
            // Inside the photo's drawn span, so this stroke counts.
            device.Run("stroke 900 300 1300 500");
            // Begun off the photo and lifted on it, then begun on it and lifted off it: only the second is a stroke.
            device.Run("stroke 100 600 900 600");
            // Starts inside the drawn span and ends past its right edge at 1524.
            device.Run("stroke 1000 700 1700 700");
            device.Run("tap AnnotateText");
            Assert.Contains("Entry #AnnotateNote (Note): Loose strap", device.Run("enter AnnotateNote Loose strap"));
            Assert.Contains("[ObservationDetailsPage] (top)", device.Run("tap AnnotateSave"));

            // Exactly one JPEG is stored in the images folder after the save.
            var stored = File.ReadAllBytes(Directory.GetFiles(Path.Combine(device.DataDir, "Documents", "images"), "*.jpg").Single());
            var image = StbImageSharp.ImageResult.FromMemory(stored, StbImageSharp.ColorComponents.RedGreenBlue);
            // The stored image's longer side is 800 pixels, although the photo taken was 40 by 30.
            Assert.Equal(800, System.Math.Max(image.Width, image.Height));
            // Pixels are packed as red, green, blue, so 3i is red and 3i+2 blue; blue more than
            // 100 above red can only come from the blue stroke on white.
            Assert.Contains(Enumerable.Range(0, image.Width * image.Height), i => image.Data[3 * i + 2] - image.Data[3 * i] > 100);
            var edit = SNPhoto.FromFileName(Directory.GetFiles(Path.Combine(device.DataDir, "Documents", "images"), "*.sn").Single());
            // Each stroke is a MOVE, any QUADs and a LINE; exactly two strokes means the one begun
            // off the photo was dropped.
            Assert.Matches("^(MOVE (QUAD )*LINE ){2}$", string.Concat(edit.pathInfos.Select(p => p.action + " ")));

            device.Run("tap ObservedPhotoButton");
            device.Run("tap PhotoAnnotate");
            // Reopening the edit restores the saved note; cancelling leaves it unchanged.
            Assert.Contains("Entry #AnnotateNote (Note): Loose strap", device.Run("tap AnnotateText"));
            device.Run("tap AnnotateCancel");
            Assert.Contains("the screen turned", device.Run("rotate"));

            // Saved, reopened and annotated again, the photo reaches the server once, as annotated.
            device.Run("tap Required");
            device.Run("tap Life threatening");
            device.Run("answer Yes");
            device.Run("tap (Required)");
            device.Run("enter TextField Chin strap");
            device.Run("tap CommentSaveButton");
            device.Run("tap Save");
            device.Run("tap Hard hats");
            device.Run("tap Apex Electrical");
            device.Run("tap ObservedPhotoButton");
            device.Run("tap PhotoAnnotate");
            Assert.Contains("Entry #AnnotateNote (Note): Loose strap", device.Run("tap AnnotateText"));
            device.Run("stroke 900 600 1300 700");
            device.Run("tap AnnotateSave");
            device.Run("tap Save");
            // Collected before the sync; more than one annotated file may exist, so the sent bytes
            // need match only one of them.
            var annotated = Directory.GetFiles(Path.Combine(device.DataDir, "Documents", "images"), "annotated_*.jpg").Select(File.ReadAllBytes).ToList();
            device.Run("menu");
            device.Run("tap SyncButton");
            ZoneServer.WaitWhileSyncing(device, device.Run("tap QuickSyncButton"));
            var state = await server.State();
            // Single on both the observations and their images means the photo was sent once.
            var sent = state["files"][(string)state["observations"].Single()["images"].Single()];
            Assert.Contains(annotated, bytes => bytes.SequenceEqual(System.Convert.FromBase64String((string)sent["data"])));
        }

        [Fact]
        public void EditFile_WrittenUnderThePhotoName_ReadsBackTheStrokesAndNote_NoFileNoEdit()
        {
            TestApp.Start();
            var edit = new SNPhoto
            {
                image = new byte[] { 1, 2 },
                commentText = "Loose strap",
                commentTextX = 5,
                commentTextY = 6,
                commentTextColor = Color.Magenta,
                pathInfos = new List<NewSerializablePath> { new NewSerializablePath(1, 2, 3, 4, DrawAction.QUAD, Color.Magenta) },
            };
            // Written by bare name; the read below finds it in the storage's photo folder.
            edit.writeSNPhotoFile("a.jpg.sn");

            var folder = new BraraNor.Shared.Storage().PhotoDirectoryPath;
            // Both sides are compared as JSON, field by field, including the path and colours.
            Assert.Equal(JsonConvert.SerializeObject(edit), JsonConvert.SerializeObject(SNPhoto.FromFileName(Path.Combine(folder, "a.jpg.sn"))));
            // Reading a name with no file returns null.
            Assert.Null(SNPhoto.FromFileName(Path.Combine(folder, "b.jpg.sn")));
        }

        [Fact]
        public void Resize_FitsTheLongestSideToTheMode_NeverEnlarges_OriginalSizeLeavesTheFile()
        {
            // TestApp.Start returns the directory the pictures are written to.
            var home = TestApp.Start();
            string big = Jpeg(Path.Combine(home, "big.jpg"), 1000, 2000), small = Jpeg(Path.Combine(home, "small.jpg"), 100, 50);
            var before = File.ReadAllBytes(big);

            // OriginalSize leaves the file byte for byte as it was.
            new ImageOperations().Resize(big, ImageOperationsRescaleMode.OriginalSize);
            Assert.Equal(before, File.ReadAllBytes(big));
            // TabletMedium brings 1000 by 2000 down to 300 by 600, keeping the aspect; 100 by 50
            // is already within it and stays.
            new ImageOperations().Resize(big, ImageOperationsRescaleMode.TabletMedium);
            new ImageOperations().Resize(small, ImageOperationsRescaleMode.TabletMedium);
            var (resized, kept) = (BitmapFactory.DecodeFile(big, null), BitmapFactory.DecodeFile(small, null));
            Assert.Equal((300, 600, 100, 50), (resized.Width, resized.Height, kept.Width, kept.Height));
        }

        /// <summary>
        /// A white JPEG of the size, written to the path.
        /// </summary>
        static string Jpeg(string path, int width, int height)
        {
            // A white ARGB bitmap compressed as JPEG at quality 90; the path is returned for
            // inline use.
            var picture = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            new Canvas(picture).DrawColor(Color.White);
            using (var file = File.Create(path))
            {
                picture.Compress(Bitmap.CompressFormat.Jpeg, 90, file);
            }
            return path;
        }
    }
}
