using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using BraraNor.View.Custom;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ImageView = Android.Widget.ImageView;

[assembly: Xamarin.Forms.ExportRenderer(typeof(BraraNor.View.Custom.CustomImage), typeof(BraraNor.Droid.CustomRenderers.CustomImageRenderer))]
namespace BraraNor.Droid.CustomRenderers
{
	public class CustomImageRenderer : ImageRenderer
	{
		public CustomImageRenderer(Context context) : base(context)
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
		{
			base.OnElementChanged(e);

			// This is null unless the element is a CustomImage, and the null-conditional check
			// then skips it.
			var customImage = e.NewElement as CustomImage;

			if (Control != null)
			{
				// Bug in Xamarin.Forms prohibits copying QA ID from element to control. This providers Android E2E with access to the unique identifier
				if (!string.IsNullOrEmpty(customImage?.QaIdentifier))
				{
					// An empty identifier leaves ContentDescription untouched.
					Control.ContentDescription = customImage.QaIdentifier;
				}
			}
        }
    }
}
