/*
 * Shows the Forms grid element through Android's native GridView. OnElementChanged builds and
 * configures the native grid once for each new element and installs it with SetNativeControl.
 * OnElementPropertyChanged puts in a fresh GridViewAdapter whenever ItemsSource is replaced. A tap
 * goes back to the element through InvokeItemSelectedEvent, carrying the item found at the tapped
 * position.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Widget;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(BraraNor.View.Custom.GridView), typeof(BraraNor.Droid.CustomRenderers.GridViewRenderer))]
namespace BraraNor.Droid.CustomRenderers
{
    /// <summary>
    /// Shows a Forms GridView as a native GridView: as many ItemWidth-wide columns as fit, its items
    /// from GridViewAdapter (a new adapter when ItemsSource changes). A tapped item is the grid's
    /// selected item.
    /// </summary>
    public class GridViewRenderer : ViewRenderer<BraraNor.View.Custom.GridView, GridView>
    {
        public GridViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<BraraNor.View.Custom.GridView> e)
        {
            base.OnElementChanged(e);
            // A null new element means the renderer is being detached, so no native control is
            // built.
            if (e.NewElement == null)
            {
                return;
            }
            var grid = new GridView(Context);
            // AutoFit lets Android fit as many columns of the set width as the row allows. For
            // example, a width of 100 in a 350-wide view with no spacing gives three columns.
            grid.SetNumColumns(GridView.AutoFit);
            // Convert.ToInt32 rounds half to even, so an ItemWidth of 120.5 becomes 120. Widths
            // and spacings are passed as they are, with no density scaling.
            grid.SetColumnWidth(Convert.ToInt32(Element.ItemWidth));
            grid.SetHorizontalSpacing(Convert.ToInt32(Element.ColumnSpacing));
            grid.SetVerticalSpacing(Convert.ToInt32(Element.RowSpacing));
            // The selected item is found by walking ItemsSource up to args.Position. It matches
            // the tapped cell only while GridViewAdapter lists items in ItemsSource order.
            grid.ItemClick += (sender, args) => Element.InvokeItemSelectedEvent(this, Element.ItemsSource.Cast<object>().ElementAt(args.Position));
            grid.Adapter = new GridViewAdapter(Context, grid, Element);
            SetNativeControl(grid);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == BraraNor.View.Custom.GridView.ItemsSourceProperty.PropertyName)
            {
                // A new adapter is built instead of notifying the old one, so the grid reads the
                // replaced ItemsSource from scratch.
                Control.Adapter = new GridViewAdapter(Context, Control, Element);
            }
        }
    }
}
