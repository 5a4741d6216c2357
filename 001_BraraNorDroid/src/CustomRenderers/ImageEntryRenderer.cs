using Android.Content;
using Android.Graphics.Drawables;
using BraraNor.Droid;
using BraraNor.View.Custom;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using EntryRenderer = Xamarin.Forms.Platform.Android.EntryRenderer;

[assembly: Xamarin.Forms.ExportRenderer(typeof(BraraNor.View.Custom.ImageEntry), typeof(BraraNor.Droid.CustomRenderers.ImageEntryRenderer))]
namespace BraraNor.Droid.CustomRenderers
{
    /// <summary>
    /// Renderer of image ImageEntry.
    /// </summary>
    public class ImageEntryRenderer : EntryRenderer
    {
        /// <summary>
        /// Public constructor
        /// </summary>
        /// <param name="context">Context.</param>
        public ImageEntryRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Method ElementChanged.
        /// </summary>
        /// <param name="e">Instance ElementChangedEventArgs</param>
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Only the first attach sets the image, and detaching returns early.
            if (e.OldElement != null || e.NewElement == null)
                return;

            // The hard cast requires an ImageEntry, and any other Entry throws
            // InvalidCastException.
            var entry = (ImageEntry)Element;

            if (entry.Image == null)
                return;//no picture so exit

            // The drawable goes at the start position at its own intrinsic size, and the top, end
            // and bottom slots are cleared.
            Control.SetCompoundDrawablesWithIntrinsicBounds(GetSizedImage(entry.Image), null, null, null);
        }

        /// <summary>
        /// Method used to fit the image to the desired size.
        /// </summary>
        /// <param name="imageName">Name Image.</param>
        /// <returns>Return IconDrawable fit for entry</returns>
        private Drawable GetSizedImage(string imageName)
        {
            // The drawable is looked up by name through MainActivity.Instance, which must already
            // be set.
            return ResourceManager.GetDrawable(MainActivity.Instance.Resources, imageName);
        }
    }
}
