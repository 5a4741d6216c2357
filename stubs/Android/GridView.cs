// Stands in for Android.Widget.AdapterView (its item clicks) and Android.Widget.GridView of Mono.Android: the grid
// keeps its columns and spacing as set; PerformItemClick raises ItemClick as a tap on an item does.
using System;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        /// <summary>
        /// Device hook: the item at the position is tapped; false when nothing listens.
        /// </summary>
        public virtual bool PerformItemClick(View view, int position, long id)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return ItemClick != null;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }

    public class GridView : AbsListView
    {
        public const int AutoFit = -1;

        public GridView(Context context) : base(context)
        {
        }

        public int NumColumns { get; private set; } = AutoFit;
        public int ColumnWidth { get; private set; }
        public int HorizontalSpacing { get; private set; }
        public int VerticalSpacing { get; private set; }
        public virtual void SetNumColumns(int numColumns) => NumColumns = numColumns;
        public virtual void SetColumnWidth(int columnWidth) => ColumnWidth = columnWidth;
        public virtual void SetHorizontalSpacing(int horizontalSpacing) => HorizontalSpacing = horizontalSpacing;
        public virtual void SetVerticalSpacing(int verticalSpacing) => VerticalSpacing = verticalSpacing;

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }
    }
}
