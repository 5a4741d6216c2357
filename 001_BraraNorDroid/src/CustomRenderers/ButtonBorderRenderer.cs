/*
 * Renders ButtonBorder buttons on Android with a rounded GradientDrawable background whose outline
 * follows the element's IsBorder and IsSelected values. SetBorder builds the drawable and runs on
 * three paths: when the element is attached, when the view is laid out with new bounds, and when
 * either flag changes.
 */
using System.ComponentModel;
using Android.Content;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using Launcher = Xamarin.Forms.DependencyService;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Content.Res;
using BraraNor.View.Custom;
using Android.Graphics.Drawables.Shapes;

[assembly: ExportRenderer(typeof(ButtonBorder), typeof(BraraNor.Droid.CustomRenderers.ButtonBorderRenderer))]
namespace BraraNor.Droid.CustomRenderers
{
    public class ButtonBorderRenderer : ButtonRenderer
    {
        /// <summary>
        /// GradientDrawable.SetStroke takes this width in pixels, so the outline is 2 px thick at
        /// any screen density.
        /// </summary>
        private const int BORDER_WIDTH = 2;

        public ButtonBorderRenderer(Context context) : base(context)
        {
        }
        public override SizeRequest GetDesiredSize(int widthConstraint, int heightConstraint)
        {

            return base.GetDesiredSize(widthConstraint, heightConstraint);
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            // The pattern match guards the call and also gives typed access to the two flags.
            if (Control != null && Element is ButtonBorder button)
            {
                SetBorder(button.IsBorder, button.IsSelected);
            }
        }

        /// <summary>
        /// The rounding follows the control's width, known only once it is laid out.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            // Redraws only when the bounds actually moved or resized, so a normal layout pass does
            // not build a new drawable.
            if (changed && Element is ButtonBorder button)
            {
                SetBorder(button.IsBorder, button.IsSelected);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Past the first attach, the border is redrawn when IsBorder or IsSelected changes.
            if(e.PropertyName == ButtonBorder.IsBorderProperty.PropertyName || e.PropertyName == ButtonBorder.IsSelectedProperty.PropertyName)
            {
                SetBorder(((ButtonBorder)sender).IsBorder,((ButtonBorder)sender).IsSelected);
            }
        }

        /// <summary>
        /// Replaces the whole background on each call with a new drawable, filled with the
        /// element's BackgroundColor.
        /// </summary>
        private void SetBorder(bool isBorder,bool isSelected)
        {
            var gradientDrawable = new GradientDrawable();
            gradientDrawable.SetColor((int)Element.BackgroundColor.ToAndroid());//Backgroundcolor
            if (isBorder)
            {
                // The division is done in integers before the cast: a width of 101 gives a radius
                // of 50.
                gradientDrawable.SetCornerRadius((float)(Control.Width / 2));
                // The outline is white when the button is selected and gray otherwise.
                gradientDrawable.SetStroke(BORDER_WIDTH, isSelected ? Xamarin.Forms.Color.White.ToAndroid() : Xamarin.Forms.Color.Gray.ToAndroid()); // width and color
            }
            else
            {
                gradientDrawable.SetCornerRadius((float)(Control.Width / 2));
                // Without a border the shape keeps its rounding, but the outline is zero-width and
                // transparent.
                gradientDrawable.SetStroke(0, Xamarin.Forms.Color.Transparent.ToAndroid());
            }
            Control.SetBackground(gradientDrawable);
            // Forces a redraw so the new background shows without waiting for another
            // invalidation.
            Control.Invalidate();
        }
    }
}
