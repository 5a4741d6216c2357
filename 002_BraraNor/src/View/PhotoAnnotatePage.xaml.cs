using System;
using System.IO;
using BraraNor.Interfaces;
using BraraNor.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    /// <summary>
    /// Annotates the photo of a PhotoOptionsViewModel: coloured strokes and a text note drawn on it.
    /// Save writes the annotated photo (and its edit file, so it can be edited again) under the
    /// photo's file name and hands it to the view model's AnnotateDelegate.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoAnnotatePage : GarnoTecPage
    {
        public PhotoAnnotatePage()
        {
            InitializeComponent();
            // The drawing asks for the note when text mode starts or the note is tapped.
            Drawing.SetOnLableChange(label => Drawing.CurrentText = label);
        }

        /// <summary>
        /// The photo and its edit go to the drawing once it is on screen: its renderer takes them
        /// only as changes.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            var photo = ((PhotoOptionsViewModel)BindingContext).Photo;
            Drawing.PhotoBytes = photo.PreviewBytes;
            Drawing.CurrentPhotoViewModel = photo;
        }

        /// <summary>
        /// The drawing turns the screen to the photo's shape; the page hands it back as it closes.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<IOrientationHandler>().ForseUnspecified();
        }

        private void OnDraw(object sender, EventArgs e)
        {
            Drawing.CurrentDrawMode = DrawMode.Draw;
        }

        private void OnText(object sender, EventArgs e)
        {
            Drawing.CurrentDrawMode = DrawMode.Text;
        }

        private void OnColor(object sender, EventArgs e)
        {
            Drawing.CurrentLineColor = ((Button)sender).TextColor;
            Drawing.CurrentTextColor = ((Button)sender).TextColor;
        }

        private void OnClear(object sender, EventArgs e)
        {
            Drawing.ClearAll();
        }

        private async void OnCancel(object sender, EventArgs e)
        {
            Drawing.Cancel();
            await PopModalAsync();
        }

        private async void OnSave(object sender, EventArgs e)
        {
            var options = (PhotoOptionsViewModel)BindingContext;
            // A stored photo keeps its files until its owner is saved: the annotated copy gets its own.
            var fileName = (options.Photo.Id.HasValue ? null : options.Photo.FileNameFullRes) ?? $"annotated_{Guid.NewGuid()}.jpg";
            var path = Path.Combine(DependencyService.Get<IStorage>().PhotoDirectoryPath, fileName);
            var before = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
            Drawing.SavePhoto(fileName);
            // The drawing refuses to save until the photo and its edit are loaded.
            if (!File.Exists(path) || File.GetLastWriteTimeUtc(path) == before)
            {
                return;
            }
            var annotated = new PhotoViewModel { PreviewBytes = File.ReadAllBytes(path), Corrected = options.Photo.Corrected, FileNameFullRes = fileName };
            options.AnnotateDelegate.UpdatePhoto(this, new EditPhotoEventArgs { EditPhoto = annotated });
            await PopModalAsync();
        }
    }
}
