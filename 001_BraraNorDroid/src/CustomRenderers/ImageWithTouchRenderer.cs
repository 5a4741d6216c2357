/*
 * Renders ImageWithTouch with a native DrawView and bridges the two in both directions. Commands
 * raised by the Forms element (clear drawing, clear all, save, cancel) are wired to DrawView
 * methods. Element property changes are copied onto the DrawView, and the DrawView's label, text
 * color and draw color events are written back to the element. OnElementChanged moves these
 * subscriptions from the old element to the new one, so the wiring follows the current element.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Media;
using Android.Views;
using BraraNor.View.Custom;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;
using Point = Xamarin.Forms.Point;


[assembly: Xamarin.Forms.ExportRenderer(typeof(BraraNor.View.Custom.ImageWithTouch), typeof(BraraNor.Droid.CustomRenderers.ImageWithTouchRenderer))]
namespace BraraNor.Droid.CustomRenderers
{
    public class ImageWithTouchRenderer : Xamarin.Forms.Platform.Android.ViewRenderer<BraraNor.View.Custom.ImageWithTouch, DrawView>, IDisposable
    {
        public ImageWithTouchRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(global::Xamarin.Forms.Platform.Android.ElementChangedEventArgs<BraraNor.View.Custom.ImageWithTouch> e)
        {
            // A new DrawView is made on every call, but it is used only when a new element is
            // attached.
            var mSketch = new DrawView(this.Context);

            if (e.OldElement != null)
            {
                // Control is still the previous element's DrawView here, so its handlers are
                // removed from the old element and its own events are released.
                e.OldElement.OnClearDraw -= Control.ClearDraw;
                e.OldElement.OnClearAll -= Control.ClearAll;
                e.OldElement.OnSave -= Control.Save;
                e.OldElement.OnCancel -= Control.Cancel;
                Control.OnLabelChange -= UpdateLabel;
                Control.OnTextColorChange -= TextColorChaged;
                Control.OnDrawColorChange -= DrawColorChanged;


            }

            base.OnElementChanged(e);

            if (e.NewElement != null)
            {

                e.NewElement.OnClearDraw += mSketch.ClearDraw;
                e.NewElement.OnClearAll += mSketch.ClearAll;
                e.NewElement.OnSave += mSketch.Save;
                e.NewElement.OnCancel += mSketch.Cancel;
                // SetNativeControl makes the new DrawView the Control that the Update methods
                // below rely on.
                SetNativeControl(mSketch);

                mSketch.OnLabelChange += UpdateLabel;
                mSketch.OnTextColorChange += TextColorChaged;
                mSketch.OnDrawColorChange += DrawColorChanged;
                // The initial sync covers draw mode and both colors; text, photo bytes and the
                // photo view model reach the DrawView only when their properties change.
                SetDrawMode();
                UpdateTextColor();
                UpdateLineColor();
               
            }
          }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == ImageWithTouch.CurrentLineColorProperty.PropertyName)
            {
                UpdateLineColor();
            }
            if (e.PropertyName == ImageWithTouch.PhotoBytesProperty.PropertyName)
            {
                drawPhoto();
            }
            if (e.PropertyName == ImageWithTouch.CurrentTextColorProperty.PropertyName)
            {
                UpdateTextColor();
            }
            if (e.PropertyName == ImageWithTouch.CurrentPhotoViewModelProperty.PropertyName)
            {
                UpdatePhoto();
            }
            if (e.PropertyName == ImageWithTouch.CurrentTextProperty.PropertyName)
            {
                UpdateText();
            }
            if (e.PropertyName == ImageWithTouch.CurrentDrawModeProperty.PropertyName)
            {
                SetDrawMode();

            }



        }
        private void UpdateText()
        {
            Control.CurrentText = Element.CurrentText;
        }

        private void UpdateTextColor()
        {
            Control.CurrentTextColor = Element.CurrentTextColor.ToAndroid();


        }
        private void UpdateLineColor()
        {
            Control.CurrentLineColor = Element.CurrentLineColor.ToAndroid();
        }

        private void drawPhoto()
        {
            Control.PhotoBytes = Element.PhotoBytes;
            // Asks Android to redraw so the new photo bytes appear.
            Control.Invalidate();

        }

        private void UpdatePhoto()
        {
            Control.CurrentPhotViewModel = Element.CurrentPhotoViewModel;
            Control.LoadSNFile();
        }

        private void UpdateLabel(object sender,LabelEventArgs e)
        {
            // Passes the DrawView's label up to the element through its ChangeLabel method.
            Element.ChangeLabel(e.label);
        }

        private void SetDrawMode()
        {
            Control.CurrentDrawMode = Element.CurrentDrawMode;


        }

        private void TextColorChaged(object sender, TextColorChangeEventArgs e)
        {
            // Setting the bindable property raises a property change when the value differs.
            // OnElementPropertyChanged then writes the color back to the DrawView through
            // UpdateTextColor.
            Element.CurrentTextColor = e.TextColor;
           
        }
        private void DrawColorChanged(object sender, DrawColorChangeEventArgs e)
        {
            Element.CurrentLineColor = e.DrawColor;
            // The element is notified only after CurrentLineColor already holds the new color.
            Element.DrawColorChange();

        }

    }
}
