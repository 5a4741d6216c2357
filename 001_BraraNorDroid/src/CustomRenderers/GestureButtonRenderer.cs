using System;
using Android.Content;
using Android.Graphics.Drawables;
using BraraNor.View.Custom;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Button = Xamarin.Forms.Button;

[assembly: Xamarin.Forms.ExportRenderer(typeof(BraraNor.View.Custom.GestureButton), typeof(BraraNor.Droid.CustomRenderers.GestureButtonRenderer))]
namespace BraraNor.Droid.CustomRenderers
{
	/// <summary>
	/// This custom button renderer allows the Accessibility Identifier to be copied from the Xamarin.Forms element
	/// to the underlying Native element. Known bugs in Xamarin.Forms prohibit copying from the element to the control
	/// in all cases. 
	/// </summary>
	public class GestureButtonRenderer : ButtonRenderer
	{
		EventHandler<Android.Views.View.LongClickEventArgs> longClick;

		// ReSharper disable once SuggestBaseTypeForParameter
		public GestureButtonRenderer(Context context) : base(context)
		{

		}

		protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
		{
			base.OnElementChanged(e);

			// This is null for any element that is not a GestureButton, and the null-conditional
			// check below then skips the QA identifier.
			var gestureButtonBase = e.NewElement as GestureButton;

			if (Control != null)
			{
				// Bug in Xamarin.Forms prohibits copying QA ID from element to control. This providers Android E2E with access to the unique identifier
				if (!string.IsNullOrEmpty(gestureButtonBase?.QaIdentifier))
				{
					// Only a non-empty identifier replaces ContentDescription. Otherwise the
					// control keeps whatever it already had.
					Control.ContentDescription = gestureButtonBase.QaIdentifier;
				}
			}

			if (Control != null && Element != null)
			{
				// Use explicit BorderColor to distinguish no border from not specified border.

				if (e.NewElement.BorderColor == Color.Transparent)
				{
					// Force current state of element
					var graphicsDrawable = new GradientDrawable();
					graphicsDrawable.SetColor(Element.BackgroundColor.ToAndroid());
					// The radius is half the control's width at this moment, e.g. 120 pixels wide
					// gives 60.
					graphicsDrawable.SetCornerRadius(Control.Width/2);
					graphicsDrawable.SetStroke(0, Color.Transparent.ToAndroid());
					Control.SetBackground(graphicsDrawable);
					Control.Invalidate();
				}

				// Use TL-0 ref.P1481048  Align Xamarin.Droid CustomButtonRenderer behaviour with iOS implementation
				// Apply default margins. Android policy is that system default margins are always applied to widgets, which iOS clearly does not
				// This is a feature concession taken in line with android system conventionsÂ§
				Control.SetPadding(0, 0, 0, 0);

				if (e.NewElement is GestureButton)
				{
					//wire up the handler
					var button = e.NewElement as GestureButton;
					// The command is read only when the element is attached, so it must be
					// assigned before then to be wired up. The handler of an element before goes.
					Control.LongClick -= longClick;
					if (button.LongPressCommand != null)
					{
						// The lambda captures this element, so a long press runs this element's command.
						Control.LongClick += longClick =
							(sender, ev) =>
							{
								// The parameter is passed exactly as set, including null.
								button.LongPressCommand.Execute(button.LongPressCommandParameter);
							};
					}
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
