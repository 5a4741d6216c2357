/*
 * Adjusts the native row that the base ImageCell renderer builds: the image is centred at its own
 * size and the padding of the text and detail labels is set to zero.
 */
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using AView = Android.Views.View;
using LinearLayout = Android.Widget.LinearLayout;
using TextView = Android.Widget.TextView;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.ImageCell), typeof(BraraNor.Droid.CustomRenderers.CustomImageCellRenderer))]
namespace BraraNor.Droid.CustomRenderers
{
	public class CustomImageCellRenderer : ImageCellRenderer
	{
		protected override AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Android.Content.Context context)
		{
			AView cell = base.GetCellCore(item, convertView, parent, context);
			// The cast expects the base row to be a LinearLayout whose child 0 is the image and
			// whose child 1 is a layout holding the text and then the detail label.
			var linearLayout = (LinearLayout)cell;

			// An empty row is returned as the base built it.
			if (linearLayout.ChildCount <= 0)  return cell;

			//the image
			var image = linearLayout.GetChildAt(0) as ImageView;
			// ScaleType.Center draws the image at its own size, centred, with no scaling.
			image?.SetScaleType(ImageView.ScaleType.Center);

			//text and detail container
			var textAndDetail = linearLayout.GetChildAt(1) as LinearLayout;

			//remove the default margins
			var label = textAndDetail?.GetChildAt(0) as TextView;
			label?.SetPadding(0, 0, 0, 0);

			// The detail label is touched only when the container holds more than one child.
			if (textAndDetail != null && textAndDetail.ChildCount > 1)
			{
				var detailLabel = textAndDetail.GetChildAt(1) as TextView;
				detailLabel?.SetPadding(0, 0, 0, 0);
			}

			return cell;
		}
	}
}
