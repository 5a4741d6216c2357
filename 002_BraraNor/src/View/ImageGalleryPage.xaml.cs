/*
 * Code-behind for the gallery page: the constructor creates and binds an ImageGalleryViewModel,
 * and each photo tap passes the tapped item to its SelectedPhoto.
 */
using System;
using BraraNor.ViewModel;
using BraraNor.View.Custom;
using Xamarin.Forms;
using System.IO.Compression;

namespace BraraNor.View
{
    using static BraraNor.ViewModel.ImageGalleryViewModel;

    /// <summary>
    /// Page that shows a collection/gallery of photos relative to a Session.
    /// </summary>
    public partial class ImageGalleryPage : GarnoTecPage
    {
        public ImageGalleryPage()
        {
            InitializeComponent();

            this.ViewModel = new ImageGalleryViewModel();
            // The page acts as the view model's navigation delegate.
            ViewModel.NavigationDelegate = this;
            BindingContext = ViewModel;
        }

        private async void PhotoTapped(object sender, EventArgs<object> e)
        {
            ImageGalleryViewModel vm = (ViewModel as ImageGalleryViewModel);

            // A tapped value that isn't a PhotoViewModel becomes null and is still passed on.
            var photoModel = e.Value as PhotoViewModel;
            await vm.SelectedPhoto(photoModel);
        }
    }    
}
