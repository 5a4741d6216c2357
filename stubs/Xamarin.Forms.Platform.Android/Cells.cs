// Stands in for the cell renderers and CellAdapter of Xamarin.Forms.Platform.Android: a list row's native view.
using Android.Content;
using Android.Widget;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android
{
    public class CellRenderer : IRegisterable
    {
        public AView GetCell(Cell item, AView convertView, AViewGroup parent, Context context) => GetCellCore(item, convertView, parent, context);

        protected virtual AView GetCellCore(Cell item, AView convertView, AViewGroup parent, Context context) => new LinearLayout(context);
    }

    /// <summary>
    /// A row of an image, then the text above the detail.
    /// </summary>
    public class TextCellRenderer : CellRenderer
    {
        protected override AView GetCellCore(Cell item, AView convertView, AViewGroup parent, Context context)
        {
            var row = new LinearLayout(context);
            row.AddView(new ImageView(context));
            var texts = new LinearLayout(context);
            texts.AddView(new TextView(context) { Text = (item as TextCell)?.Text });
            texts.AddView(new TextView(context) { Text = (item as TextCell)?.Detail });
            row.AddView(texts);
            return row;
        }
    }

    public class ImageCellRenderer : TextCellRenderer
    {
    }

    /// <summary>
    /// A row holding the native view of the cell's view.
    /// </summary>
    public class ViewCellRenderer : CellRenderer
    {
        protected override AView GetCellCore(Cell item, AView convertView, AViewGroup parent, Context context)
        {
            var row = new LinearLayout(context);
            if (item is ViewCell viewCell && viewCell.View != null)
            {
                row.AddView(Platform.CreateRenderer(viewCell.View).ViewGroup);
            }
            return row;
        }
    }

    public abstract class CellAdapter : BaseAdapter<object>
    {
        protected CellAdapter(Context context)
        {
        }

        protected abstract Cell GetCellForPosition(int position);
    }
}
