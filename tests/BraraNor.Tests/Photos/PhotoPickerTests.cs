/*
 * Runs the observation photo picker view model through the photo options popup it opens: taking,
 * keeping the photo on cancel, replacing, swapping in an annotated photo and deleting, and a
 * read-only picker. Before each action CrossMedia is given the next device photo or told to
 * cancel, and TestNavigation records the popup opened and how many were closed. Options clears the
 * recorded popup first, so a null result means the command opened none.
 */
using System.IO;
using System.Threading.Tasks;
using BraraNor.Tests.Core;
using BraraNor.ViewModel;
using BraraNor.ViewModel.CustomControls;
using Plugin.Media;
using Xunit;

namespace BraraNor.Tests.Photos
{
    public class PhotoPickerTests
    {
        [Fact]
        public async Task Picker_TakesReplacesAndRemovesPhotos_LeavingTheCameraKeepsThePhoto()
        {
            var home = TestApp.Start();
            var nav = new TestNavigation();
            var picker = new ObservationPhotoPickerViewModel(new CorrectedPickerViewModel(0, true, () => { }), 0, nav);
            string first = Path.Combine(home, "a.jpg"), second = Path.Combine(home, "b.jpg");
            File.WriteAllBytes(first, new byte[] { 1, 2 });
            File.WriteAllBytes(second, new byte[] { 3 });

            // With no photo yet the popup opens in take-new mode; once one exists it opens in edit
            // mode.
            var options = await Options(nav, picker.ChangeObservedPhoto);
            Assert.Equal(PhotoOptionsViewModelMode.TakeNewPhoto, options.Mode);
            CrossMedia.DevicePhoto(first);
            await options.DoAction(PhotoAction.Take);
            Assert.Equal(new byte[] { 1, 2 }, picker.ObservedPhoto.PreviewBytes);

            options = await Options(nav, picker.ChangeObservedPhoto);
            Assert.Equal(PhotoOptionsViewModelMode.EditExisting, options.Mode);
            // The action is started before the cancel so the cancel answers its pending pick; the
            // earlier photo stays.
            var leaving = options.DoAction(PhotoAction.Select);
            CrossMedia.Cancel();
            await leaving;
            Assert.Equal(new byte[] { 1, 2 }, picker.ObservedPhoto.PreviewBytes);

            CrossMedia.DevicePhoto(second);
            await (await Options(nav, picker.ChangeObservedPhoto)).DoAction(PhotoAction.Select);
            Assert.Equal(new byte[] { 3 }, picker.ObservedPhoto.PreviewBytes);

            CrossMedia.DevicePhoto(first);
            await (await Options(nav, picker.ChangeCorrectedPhoto)).DoAction(PhotoAction.Take);
            var annotated = new PhotoViewModel { PreviewBytes = new byte[] { 9 }, Corrected = picker.CorrectedPhoto.Corrected };
            // The edited view model itself replaces the corrected photo, not a copy of it.
            picker.UpdatePhoto(this, new EditPhotoEventArgs { EditPhoto = annotated });
            Assert.Same(annotated, picker.CorrectedPhoto);

            await (await Options(nav, picker.ChangeObservedPhoto)).DoAction(PhotoAction.Delete);
            Assert.Null(picker.ObservedPhoto);
            // Five popups were opened and each closed, the cancelled one included.
            Assert.Equal(5, nav.PopupsClosed);

            // A read-only picker (an open issue's) with no observed photo opens nothing.
            var readOnly = new ObservationPhotoPickerViewModel(new CorrectedPickerViewModel(0, false, () => { }), 0, nav, true);
            Assert.Null(await Options(nav, readOnly.ChangeObservedPhoto));
        }

        /// <summary>
        /// The photo options popup the control opens, if any.
        /// </summary>
        private static async Task<PhotoOptionsViewModel> Options(TestNavigation nav, System.Func<Task> open)
        {
            // Cleared so a popup left from an earlier call cannot be returned.
            nav.Popup = null;
            await open();
            return (PhotoOptionsViewModel)nav.Popup;
        }
    }
}
