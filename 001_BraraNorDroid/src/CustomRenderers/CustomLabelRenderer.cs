/*
 * Renders CustomLabel on Android with an ellipsis at the end of cut-off text and an optional line
 * cap. The label's QaIdentifier becomes the native view's content description, which accessibility
 * services and UI test tools read. The description is set when the element attaches and is kept
 * current when QaIdentifier changes later.
 */
using System.ComponentModel;
using Android.Content;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using BraraNor.Messaging;
using BraraNor.View.Custom;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;


[assembly: Xamarin.Forms.ExportRenderer(typeof(BraraNor.View.Custom.CustomLabel), typeof(BraraNor.Droid.CustomRenderers.CustomLabelRenderer))]
namespace BraraNor.Droid.CustomRenderers
{
    public class CustomLabelRenderer : LabelRenderer
    {
        public CustomLabelRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // MaxLines is read only at attach time; QaIdentifier is the one property followed
            // afterwards.
            if (e.PropertyName == nameof(CustomLabel.QaIdentifier))
            {
                if (sender is CustomLabel label)
                    Control.ContentDescription =label.QaIdentifier;
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                Control.Ellipsize = TextUtils.TruncateAt.End;
               
                {
                    if (e.NewElement is CustomLabel label)
                    {
                        // A value of zero or less leaves Android's default line count, so the
                        // label is not capped.
                        if (label.MaxLines > 0)
                        {
                            Control.SetMaxLines(label.MaxLines);
                           
                        }


                        Control.ContentDescription = label.QaIdentifier;
                    }
                }
            }
        }
    }


}
