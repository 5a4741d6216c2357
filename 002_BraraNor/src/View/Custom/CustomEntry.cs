/*
 * Subclasses the Xamarin.Forms Entry without adding members or behavior.
 */
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    public class CustomEntry : Xamarin.Forms.Entry
    {
        #region Constructors
        public CustomEntry()
        {
        }
        #endregion
    }
}
