/*
 * Renders a LinkButton as a single-line Android button that shortens text too long to fit at the
 * start, middle or end, as the element's TruncateMode picks.
 */
using Android.Content;
using Android.Text;
using BraraNor.View.Custom;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Button = Xamarin.Forms.Button;

[assembly: Xamarin.Forms.ExportRenderer(typeof(BraraNor.View.Custom.LinkButton), typeof(BraraNor.Droid.CustomRenderers.LinkButtonRenderer))]
namespace BraraNor.Droid.CustomRenderers
{
    public class LinkButtonRenderer : ButtonRenderer
    {
        // ReSharper disable once SuggestBaseTypeForParameter
        public LinkButtonRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            // Setup runs only on first attach; a replaced element keeps the settings of the first
            // one.
            if (e.OldElement != null || e.NewElement == null)
            {
                return;
            }

            var linkButton = (LinkButton) Element;
            var button = Control;
            // Ellipsizing here works on a single line, so the text is held to one line first.
            button.SetLines(1);
            // Example: with TruncateHead, a label "abcdefgh" too wide for the button shows as
            // "…fgh". A TruncateMode matching none of these cases leaves Ellipsize as it was.
            switch (linkButton.TruncateMode)
            {
                case TruncateMode.TruncateHead:
                    button.Ellipsize = TextUtils.TruncateAt.Start;
                    break;
                case TruncateMode.TruncateMiddle:
                    button.Ellipsize = TextUtils.TruncateAt.Middle;
                    break;
                case TruncateMode.TruncateTail:
                    button.Ellipsize = TextUtils.TruncateAt.End;
                    break;
            }
        }
    }
}
