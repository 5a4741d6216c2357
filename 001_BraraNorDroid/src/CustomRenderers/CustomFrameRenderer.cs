/*
 * Gives each CustomFrame a rounded, outlined background on Android by building a GradientDrawable
 * from the frame's BackgroundColor, CornerRadius and OutlineColor and setting it on the renderer
 * view.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using BraraNor.View.Custom;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Object = Java.Lang.Object;

[assembly: Xamarin.Forms.ExportRenderer(typeof(BraraNor.View.Custom.CustomFrame), typeof(BraraNor.Droid.CustomRenderers.CustomFrameRenderer))]
namespace BraraNor.Droid.CustomRenderers
{
    public class CustomFrameRenderer : FrameRenderer
    {
        public CustomFrameRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);

            // The drawable is built only when the renderer gets its first element; a later element
            // swap keeps the first background, and a null element skips the step.
            if (e.NewElement != null && e.OldElement == null)
            {
                var customFrame = e.NewElement as CustomFrame;

                var graphicsDrawable = new GradientDrawable();
                graphicsDrawable.SetColor(customFrame.BackgroundColor.ToAndroid());
                graphicsDrawable.SetCornerRadius(customFrame.CornerRadius);
                // The outline is always one pixel wide, whatever the frame's size.
                graphicsDrawable.SetStroke(1, customFrame.OutlineColor.ToAndroid());
                this.SetBackground(graphicsDrawable);
            }
        }

        public override void Draw(Android.Graphics.Canvas canvas)
        {
            base.Draw(canvas);
        }
    }
}
