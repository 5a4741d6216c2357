using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// The photo gallery (ImageGalleryPage): the photos in a grid of three to a row. Add Photo takes
    /// or picks one more, a tapped photo opens full screen, Finish hands the photos back and closes
    /// the page.
    /// </summary>
    public class ImageGalleryViewModel : BaseViewModel
    {
        private readonly Action<List<PhotoViewModel>> finished;
        private List<PhotoViewModel> images;

        public ImageGalleryViewModel(List<PhotoViewModel> images = null, Action<List<PhotoViewModel>> finished = null)
        {
            Title = "Photos";
            this.images = images ?? new List<PhotoViewModel>();
            this.finished = finished;
            AddImageCommand = GetCommand(() => NavigationDelegate.PushPopupAsync("BraraNor.View.PhotoOptionsPopupPage",
                new PhotoOptionsViewModel(Add, Title, null, PhotoOptionsViewModelMode.TakeNewPhoto, null)));
            FinishImageAction = GetCommand(async () =>
            {
                finished?.Invoke(Images);
                await NavigationDelegate.PopAsync();
            });
        }

        /// <summary>
        /// A new list on each change, so the grid shows it anew.
        /// </summary>
        public List<PhotoViewModel> Images
        {
            get => images;
            private set
            {
                images = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(NoPhotos));
            }
        }

        public bool NoPhotos => images.Count == 0;

        public string NoPhotosMessage => "No photos yet. Add Photo takes one.";

        /// <summary>
        /// A photo's width in pixels: a third of the screen.
        /// </summary>
        public double Width => App.ScreenWidth / 3;

        public ICommand AddImageCommand { get; }

        public ICommand FinishImageAction { get; }

        public Task SelectedPhoto(PhotoViewModel photo) =>
            NavigationDelegate.PushModalAsync("BraraNor.View.PhotoViewPage", new PhotoViewViewModel(photo, Title));

        private Task Add(object photo)
        {
            Images = new List<PhotoViewModel>(images) { (PhotoViewModel)photo };
            return Task.CompletedTask;
        }
    }
}
