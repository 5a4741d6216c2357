/*
 * Registers a renderer for every Xamarin.Forms ViewCell that adds nothing to the standard
 * ViewCellRenderer behaviour.
 */
using Android.Content;
using Android.Graphics;
using BraraNor.View.Custom;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.ViewCell), typeof(BraraNor.Droid.CustomRenderers.StandardViewCellRenderer))]
namespace BraraNor.Droid.CustomRenderers
{
    public class StandardViewCellRenderer:ViewCellRenderer
    {
    }
}
