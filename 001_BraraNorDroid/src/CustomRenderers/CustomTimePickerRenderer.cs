/*
 * Replaces the Android rendering of every Xamarin.Forms TimePicker and colors its native text
 * magenta, matching the date picker renderer.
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

[assembly: ExportRenderer(typeof(TimePicker), typeof(BraraNor.Droid.CustomRenderers.CustomTimePickerRenderer))]
namespace BraraNor.Droid.CustomRenderers
{
    public class CustomTimePickerRenderer : TimePickerRenderer
    {
        public CustomTimePickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> e)
        {
            base.OnElementChanged(e);

            // Must come after the base call, which creates Control; the color is set again on each
            // element change.
            Control.SetTextColor(Android.Graphics.Color.Magenta);


        }
    }
}
