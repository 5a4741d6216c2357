/*
 * A Xamarin.Forms Button subclass whose constructor adds no behaviour.
 */
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    public class ChecklistButton : Button
    {
        public ChecklistButton()
        {
        }
    }
}
