/*
 * Subclasses the Xamarin.Forms Editor without adding members or behavior.
 */
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    public class CustomEditor : Xamarin.Forms.Editor
    {
        #region Constructors
        public CustomEditor()
        {
        }
        #endregion
    }
}
