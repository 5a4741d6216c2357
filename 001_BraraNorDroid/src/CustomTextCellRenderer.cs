using Android.Content;
using Android.Views;
using Android.Widget;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using BraraNor.Logging;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.TextCell), typeof(BraraNor.Droid.CustomTextCellRenderer))]
namespace BraraNor.Droid
{
    public class CustomTextCellRenderer : TextCellRenderer
    {
        /// <summary>
        /// A TextCell with null or empty text is hidden, emptied of child views and stripped of
        /// minimum height and padding, so it takes no room in the list. Other cells render
        /// unchanged.
        /// </summary>
        protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, ViewGroup parent, Context context)
        {
            // A row collapsed for an empty cell has lost its text views, so it is not reused.
            var vg = base.GetCellCore(item, convertView?.Visibility == ViewStates.Gone ? null : convertView, parent, context) as ViewGroup;

            //if initial text is empty, custom rendering and collapse existing views
            if (item is TextCell && string.IsNullOrEmpty((item as TextCell).Text) && vg != null)
            {
                vg.Visibility = ViewStates.Gone;

                while (vg.ChildCount > 0)
                {
                    vg.RemoveViewAt(0);
                }

                vg.SetMinimumHeight(0);

                vg.SetPadding(0, 0, 0, 0);
            }

            return vg;
        }
    }
}
