/*
 * Subclasses the Xamarin.Forms DatePicker without adding members or behavior.
 */
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    public class CustomDatePicker : Xamarin.Forms.DatePicker
    {
        public CustomDatePicker()
        {
        }
    }
}
