using Android.Content;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Button = Xamarin.Forms.Button;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Button), typeof(BraraNor.Droid.CustomRenderers.CustomButtonRenderer))]
namespace BraraNor.Droid.CustomRenderers
{
	/// <summary>
	/// This custom button renderer allows the Accessibility Identifier to be copied from the Xamarin.Forms element
	/// to the underlying Native element. Known bugs in Xamarin.Forms prohibit copying from the element to the control
	/// in all cases. 
	/// </summary>
	public class CustomButtonRenderer : ButtonRenderer
	{
		// ReSharper disable once SuggestBaseTypeForParameter
		public CustomButtonRenderer(Context context) : base(context)
		{

		}

		/// <summary>
		/// Runs each time the renderer is attached to a new element or detached, so every step
		/// below checks for null first.
		/// </summary>
		protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
		{
			base.OnElementChanged(e);

			if (Control != null)
			{
				// Provide control with access to ID specified in Xamarin.Forms element
				Control.ContentDescription = e.NewElement?.AutomationId;

				if (Element != null)
				{
					// Use explicit BorderColor to distinguish no border from not specified border.
					if (e.NewElement.BorderColor == Color.Transparent)
					{
						// Force current state of element
						var graphicsDrawable = new GradientDrawable();
						graphicsDrawable.SetColor(Element.BackgroundColor.ToAndroid());
						// The radius is half the control's current width in pixels, and integer
						// division rounds it down: a 121-pixel-wide button gets a radius of 60.
						graphicsDrawable.SetCornerRadius(Control.Width / 2);
						// A zero-width transparent stroke means no outline is drawn.
						graphicsDrawable.SetStroke(0, Color.Transparent.ToAndroid());
						Control.SetBackground(graphicsDrawable);
						// Invalidate makes the replaced background redraw now.
						Control.Invalidate();
					}

					// Use TL-0 ref.P1481048  Align Xamarin.Droid CustomButtonRenderer behaviour with iOS implementation
					// Apply default margins. Android policy is that system default margins are always applied to widgets, which iOS clearly does not
					// This is a feature concession taken in line with android system conventionsÂ§
					Control.SetPadding(0, 0, 0, 0);
				}
			}
		}

		/// <summary>
		/// The rounding follows the control's width, known only once it is laid out.
		/// </summary>
		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			base.OnLayout(changed, l, t, r, b);
			if (changed && Control?.Background is GradientDrawable background)
			{
				background.SetCornerRadius(Control.Width / 2);
			}
		}
	}
}
