/*
 * Sets the soft keyboard and input behaviour of every Xamarin.Forms Editor on Android once the
 * base renderer has created its native EditText.
 */
using Android.Content;
using Android.Text;
using Android.Views.InputMethods;
using Android.Widget;
using Java.Util;
using BraraNor.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Editor), typeof(CustomEditorRenderer))]
namespace BraraNor.Droid.CustomRenderers
{
    public class CustomEditorRenderer : EditorRenderer
    {
        public CustomEditorRenderer(Context context): base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                // Text input that capitalizes the first letter of each sentence, offers
                // autocorrection and completion suggestions, and accepts line breaks, as a
                // multi-line editor needs.
                this.Control.InputType = (InputTypes.ClassText | InputTypes.TextFlagCapSentences | InputTypes.TextFlagAutoCorrect | InputTypes.TextFlagAutoComplete | InputTypes.TextFlagMultiLine);
              this.Control.ImeOptions = ImeAction.ImeFlagNoAccessoryAction;
              this.Control.ImeOptions = ImeAction.Done;
            }
        }
    }
}
