/*
 * Gives CustomSearchBar on Android a native background in the element's BarTintColor, applied when
 * an element is attached.
 */
using Android.Content;
using Android.Views;
using Java.Util.Jar;
using BraraNor.View.Custom;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;

[assembly: Xamarin.Forms.ExportRenderer(typeof(BraraNor.View.Custom.CustomSearchBar), typeof(BraraNor.Droid.CustomRenderers.CustomSearchBarRenderer))]
namespace BraraNor.Droid.CustomRenderers
{
    public class CustomSearchBarRenderer : SearchBarRenderer
    {
        public CustomSearchBarRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);

            // A null NewElement means the renderer is being detached, so there is nothing to
            // color.
            if (e.NewElement == null) return;

            if (Control != null)
            {
                UpdateBarTintColor();
            }
        }


        private void UpdateBarTintColor()
        {
            // BarTintColor is read once per attach here; this renderer does not follow later
            // changes to it.
            var element = Element as CustomSearchBar;

            Control.SetBackgroundColor(element.BarTintColor.ToAndroid());

        }
    }

}
