/*
 * Turns a ViewCell into a native Android view for the grid adapter by creating the platform
 * renderer of the cell's View and wrapping it in a private ViewGroup. That container holds the
 * renderer's view as its single child. On each layout, it sizes the Forms element to the pixels
 * Android assigned, converted to Forms units.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Xamarin.Forms.View;


namespace BraraNor.Droid.CustomRenderers
{
    public class GridViewCellRenderer : CellRenderer
    {
        protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, ViewGroup parent, Context context)
        {
            // The item must be a ViewCell; the cast throws otherwise.
            var viewCell = (ViewCell)item;

            var renderer = Platform.CreateRenderer(viewCell.View);

            return new GridViewCellContainer(context, renderer, viewCell, parent);



        }
        private class GridViewCellContainer : Android.Views.ViewGroup 
        {
            private IVisualElementRenderer _renderer;
            private Android.Views.View _parent;
            private ViewCell _viewCell;

            public GridViewCellContainer(Context context, IVisualElementRenderer renderer, ViewCell viewCell,
                Android.Views.View parent) : base(context)
            {
                _renderer = renderer;
              
                _parent = parent;
                _viewCell = viewCell;
                AddView( _renderer.ViewGroup);
            }

            public void Update(ViewCell cell)
            {
                GetChildAt(0);
            }

            protected override void OnLayout(bool changed, int l, int t, int r, int b)
            {
                var width = r - l;
                var height = b - t;
                // FromPixels divides by the screen density: at density 2, a cell 300 px wide lays
                // out the Forms view 150 units wide.
                var convertWidth = Context.FromPixels(width);
                var convertHeight = Context.FromPixels(height);
                _renderer.Element.Layout(new Rectangle(0, 0, convertWidth, convertHeight));
                _renderer.UpdateLayout();
            }
        }
    }
}
