/*
 * Replaces the Android rendering of every Xamarin.Forms DatePicker, not only a subclass, and
 * colors its native text magenta.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Content;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Android.Graphics;
using Plugin.CurrentActivity;

[assembly: ExportRenderer(typeof(DatePicker), typeof(BraraNor.Droid.CustomRenderers.CustomDatePickerRenderer))]
namespace BraraNor.Droid.CustomRenderers
{
    public class CustomDatePickerRenderer : DatePickerRenderer
    {
        public CustomDatePickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);

            // Must come after the base call, which creates Control; the color is applied again on
            // each element change.
            Control.SetTextColor(Android.Graphics.Color.Magenta);
        }
    }
}
