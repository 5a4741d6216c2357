/*
 * Android renderer for CustomViewCell rows. The base ViewCellRenderer builds or recycles the
 * native row, then the cell's QaIdentifier is copied into that row's ContentDescription.
 */
using Android.Content;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using BraraNor.View.Custom;

using XLabs.Forms.Controls;

[assembly: Xamarin.Forms.ExportRenderer(typeof(BraraNor.View.Custom.CustomViewCell), typeof(BraraNor.Droid.CustomViewCellRenderer))]
namespace BraraNor.Droid
{
    public class CustomViewCellRenderer : ViewCellRenderer
    {
        protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, ViewGroup parent, Context context)
        {
            var cell = base.GetCellCore(item, convertView, parent, context) as ViewGroup;

            //add in tracking
            var viewCell = item as CustomViewCell;

            // Cells of any other type come back exactly as the base renderer made them.
            if (viewCell != null)
            {
                cell.ContentDescription = viewCell.QaIdentifier;
            }

            return cell;

        }
    }
}
