using System.IO;
using System.Threading.Tasks;
using BraraNor.Delegates;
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
            var nav = new Navigation();
            var picker = new ObservationPhotoPickerViewModel(new CorrectedPickerViewModel(0, true, () => { }), 0, nav);
            string first = Path.Combine(home, "a.jpg"), second = Path.Combine(home, "b.jpg");
            File.WriteAllBytes(first, new byte[] { 1, 2 });
            File.WriteAllBytes(second, new byte[] { 3 });

            var options = await nav.Options(picker.ChangeObservedPhoto);
            Assert.Equal(PhotoOptionsViewModelMode.TakeNewPhoto, options.Mode);
            CrossMedia.DevicePhoto(first);
            await options.DoAction(PhotoAction.Take);
            Assert.Equal(new byte[] { 1, 2 }, picker.ObservedPhoto.PreviewBytes);

            options = await nav.Options(picker.ChangeObservedPhoto);
            Assert.Equal(PhotoOptionsViewModelMode.EditExisting, options.Mode);
            var leaving = options.DoAction(PhotoAction.Select);
            CrossMedia.Cancel();
            await leaving;
            Assert.Equal(new byte[] { 1, 2 }, picker.ObservedPhoto.PreviewBytes);

            CrossMedia.DevicePhoto(second);
            await (await nav.Options(picker.ChangeObservedPhoto)).DoAction(PhotoAction.Select);
            Assert.Equal(new byte[] { 3 }, picker.ObservedPhoto.PreviewBytes);

            CrossMedia.DevicePhoto(first);
            await (await nav.Options(picker.ChangeCorrectedPhoto)).DoAction(PhotoAction.Take);
            var annotated = new PhotoViewModel { PreviewBytes = new byte[] { 9 }, Corrected = picker.CorrectedPhoto.Corrected };
            picker.UpdatePhoto(this, new EditPhotoEventArgs { EditPhoto = annotated });
            Assert.Same(annotated, picker.CorrectedPhoto);

            await (await nav.Options(picker.ChangeObservedPhoto)).DoAction(PhotoAction.Delete);
            Assert.Null(picker.ObservedPhoto);
            Assert.Equal(5, nav.PopupsClosed);

            // A read-only picker (an open issue's) with no observed photo opens nothing.
            var readOnly = new ObservationPhotoPickerViewModel(new CorrectedPickerViewModel(0, false, () => { }), 0, nav, true);
            Assert.Null(await nav.Options(readOnly.ChangeObservedPhoto));
        }

        /// <summary>
        /// Records the popup a control opens; the popup closes when asked.
        /// </summary>
        internal class Navigation : INavigationDelegate
        {
            private BaseViewModel popup;
            public int PopupsClosed;

            public async Task<PhotoOptionsViewModel> Options(System.Func<Task> open)
            {
                popup = null;
                await open();
                return (PhotoOptionsViewModel)popup;
            }

            public Task PushPopupAsync(string popupPageName, BaseViewModel viewModel = null, INavigationDelegate navigationDelegate = null)
            {
                Assert.Equal("BraraNor.View.PhotoOptionsPopupPage", popupPageName);
                viewModel.NavigationDelegate = navigationDelegate ?? this;
                popup = viewModel;
                return Task.CompletedTask;
            }

            public Task PopPopupAsync()
            {
                PopupsClosed++;
                return Task.CompletedTask;
            }

            public Task PopModalAsync(bool animated = true) => Task.CompletedTask;
            public Task PopAsync(bool animated = true) => Task.CompletedTask;
            public Task PushModalAsync(string pageName, BaseViewModel viewModel = null, bool animated = true, bool NavBar = false) => Task.CompletedTask;
            public Task PushAsync(string pageName, BaseViewModel viewModel = null, bool animated = true) => Task.CompletedTask;
            public void ResetToMainPage() { }
            public Task PopAllPopupAsync() => Task.CompletedTask;
            public Task PopToRoot(bool animated = true) => Task.CompletedTask;
            public Task MenuChange(string pageType) => Task.CompletedTask;
            public Task ShowAlert(string title, string message, string cancel) => Task.CompletedTask;
            public Task<bool> ShowAlert(string title, string message, string accept, string cancel) => Task.FromResult(false);
            public Task ShowToast(string message) => Task.CompletedTask;
        }
    }
}
