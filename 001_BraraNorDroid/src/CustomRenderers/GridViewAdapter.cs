/*
 * Feeds an Android GridView from a custom Forms GridView. Each position is one item of
 * ItemsSource, inflated through ItemTemplate into a ViewCell and turned into a native view by
 * GridViewCellRenderer. Every GetView call builds a fresh cell and renderer, then sizes and pads
 * the result from the Forms view's ItemWidth, ItemHeight and Padding.
 */
using System;
using System.Collections;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace BraraNor.Droid.CustomRenderers
    {
    public class GridViewAdapter : CellAdapter
    {
        private Context _context;
        private readonly GridView _aView;
        private readonly BraraNor.View.Custom.GridView _view;

        public GridViewAdapter(Context context, GridView aView, BraraNor.View.Custom.GridView view) : base(context)
        {
            _context = context;
            _aView = aView;
            _view = view;
        }
        #region implemented abstract members of BaseAdapter

        /// <summary>
        /// ItemsSource must implement ICollection for the count to be read.
        /// </summary>
        public override int Count => (_view.ItemsSource as ICollection).Count;

        public override object this[int position] =>
            GetCellForPosition(position);

        public override long GetItemId(int position) => position;

        #endregion

        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            var cell = GetCellForPosition(position);

            var view = new GridViewCellRenderer().GetCell(cell, convertView, parent,_context);
            // Convert.ToInt32 rounds half to even, so 10.5 becomes 10 and 11.5 becomes 12. The
            // values reach Android as pixels with no density scaling.
            view.LayoutParameters = new AbsListView.LayoutParams(Convert.ToInt32((_view.ItemWidth)), Convert.ToInt32((_view.ItemHeight)));
            view.SetPadding(Convert.ToInt32(_view.Padding.Left), Convert.ToInt32(_view.Padding.Top), Convert.ToInt32(_view.Padding.Right), Convert.ToInt32(_view.Padding.Bottom));
            return view;
        }

        protected override Cell GetCellForPosition(int position)
        {
            var bindingContext = _view.ItemsSource.Cast<object>().ElementAt(position);

            var view = _view.ItemTemplate.CreateContent() as ViewCell;
            view.BindingContext = bindingContext;
            return view;
        }

    }
}
