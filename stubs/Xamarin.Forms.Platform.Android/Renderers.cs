// Stands in for the renderer base classes of Xamarin.Forms.Platform.Android: each element shown on screen gets a
// renderer that makes its native Android view (a view of the Android stand-in) and follows the element's changes.
using System;
using System.ComponentModel;
using Android.Content;
using Xamarin.Forms.Platform.Android;
using AButton = Android.Widget.Button;
using AEditText = Android.Widget.EditText;
using AImageView = Android.Widget.ImageView;
using ASearchView = Android.Widget.SearchView;
using ATextView = Android.Widget.TextView;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Button), typeof(ButtonRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Label), typeof(LabelRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Entry), typeof(EntryRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Editor), typeof(EditorRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Image), typeof(ImageRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.SearchBar), typeof(SearchBarRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.DatePicker), typeof(DatePickerRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.TimePicker), typeof(TimePickerRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Frame), typeof(FrameRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.TextCell), typeof(TextCellRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.ImageCell), typeof(ImageCellRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.ViewCell), typeof(ViewCellRenderer))]

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        VisualElement Element { get; }

        AViewGroup ViewGroup { get; }

        AView View { get; }

        void SetElement(VisualElement element);

        void UpdateLayout();
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement NewElement { get; }

        public TElement OldElement { get; }
    }

    public class FormsViewGroup : AViewGroup
    {
        public FormsViewGroup(Context context) : base(context)
        {
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }
    }

    /// <summary>
    /// A renderer: itself the native view group that holds the element's native view.
    /// </summary>
    public abstract class VisualElementRenderer<TElement> : FormsViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        AViewGroup IVisualElementRenderer.ViewGroup => this;

        public virtual AView View => this;

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null)
            {
                old.PropertyChanged -= OnElementPropertyChanged;
                old.SizeChanged -= OnElementSizeChanged;
            }
            Element = element;
            if (element != null)
            {
                element.PropertyChanged += OnElementPropertyChanged;
                element.SizeChanged += OnElementSizeChanged;
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
            if (element != null)
            {
                Forms.SendViewInitialized(element, View);
                UpdateLayout();
            }
        }

        /// <summary>
        /// The native view follows the element's size, as Forms lays it out.
        /// </summary>
        void OnElementSizeChanged(object sender, EventArgs e) => UpdateLayout();

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Both constraints are ignored and no measure pass runs here, so this returns whatever
        /// size the view last measured; Xamarin.Forms measures the view with the given constraints
        /// first.
        /// </summary>
        public virtual SizeRequest GetDesiredSize(int widthConstraint, int heightConstraint) =>
            new SizeRequest(new Size(MeasuredWidth, MeasuredHeight));

        public override void Draw(global::Android.Graphics.Canvas canvas) => base.Draw(canvas);

        public void UpdateLayout()
        {
            if (Element != null)
            {
                var bounds = Element.Bounds;
                Layout(0, 0, Math.Max(0, (int)(bounds.Width * Resources.DisplayMetrics.Density)), Math.Max(0, (int)(bounds.Height * Resources.DisplayMetrics.Density)));
            }
        }
    }

    /// <summary>
    /// The renderer of an element that has no renderer of its own.
    /// </summary>
    public class DefaultRenderer : VisualElementRenderer<VisualElement>
    {
        public DefaultRenderer(Context context) : base(context)
        {
        }
    }

    /// <summary>
    /// A renderer whose element is shown by one native control.
    /// </summary>
    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        public override AView View => (AView)Control ?? this;

        /// <summary>
        /// The native control fills the renderer.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => Control?.Layout(0, 0, r - l, b - t);

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }

        /// <summary>
        /// The native control made when the first element arrives.
        /// </summary>
        protected virtual TNativeView CreateNativeControl() => null;

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            if (Control == null && e.NewElement != null)
            {
                var control = CreateNativeControl();
                if (control != null)
                {
                    SetNativeControl(control);
                }
            }
            base.OnElementChanged(e);
        }
    }

    public class ButtonRenderer : ViewRenderer<Button, AButton>
    {
        public ButtonRenderer(Context context) : base(context)
        {
        }

        protected override AButton CreateNativeControl() => new AButton(Context);

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                Control.Text = e.NewElement.Text;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Button.TextProperty.PropertyName)
            {
                Control.Text = Element.Text;
            }
        }
    }

    public class LabelRenderer : ViewRenderer<Label, ATextView>
    {
        public LabelRenderer(Context context) : base(context)
        {
        }

        protected override ATextView CreateNativeControl() => new ATextView(Context);

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                Control.Text = e.NewElement.Text;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Label.TextProperty.PropertyName)
            {
                Control.Text = Element.Text;
            }
        }
    }

    public class FormsEditTextBase : AEditText
    {
        public FormsEditTextBase(Context context) : base(context)
        {
        }
    }

    public class FormsEditText : FormsEditTextBase
    {
        public FormsEditText(Context context) : base(context)
        {
        }
    }

    public abstract class EntryRendererBase<TControl> : ViewRenderer<Entry, TControl> where TControl : AEditText
    {
        protected EntryRendererBase(Context context) : base(context)
        {
        }
    }

    /// <summary>
    /// Unlike Xamarin.Forms, this stub never copies the Entry's Text, Placeholder or other
    /// properties into the native edit text, and never writes typed text back to the element.
    /// </summary>
    public class EntryRenderer : EntryRendererBase<FormsEditText>
    {
        public EntryRenderer(Context context) : base(context)
        {
        }

        protected override FormsEditText CreateNativeControl() => new FormsEditText(Context);
    }

    public abstract class EditorRendererBase<TControl> : ViewRenderer<Editor, TControl> where TControl : AEditText
    {
        protected EditorRendererBase(Context context) : base(context)
        {
        }
    }

    public class EditorRenderer : EditorRendererBase<FormsEditText>
    {
        public EditorRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// The Editor's Text is never copied to or from this control in this stub, unlike
        /// Xamarin.Forms.
        /// </summary>
        protected override FormsEditText CreateNativeControl() => new FormsEditText(Context);
    }

    public abstract class DatePickerRendererBase<TControl> : ViewRenderer<DatePicker, TControl> where TControl : AEditText
    {
        protected DatePickerRendererBase(Context context) : base(context)
        {
        }
    }

    public class DatePickerRenderer : DatePickerRendererBase<AEditText>
    {
        public DatePickerRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// This is a plain edit text that never shows the element's date or opens a picker dialog,
        /// unlike Xamarin.Forms.
        /// </summary>
        protected override AEditText CreateNativeControl() => new AEditText(Context);
    }

    public abstract class TimePickerRendererBase<TControl> : ViewRenderer<TimePicker, TControl> where TControl : AEditText
    {
        protected TimePickerRendererBase(Context context) : base(context)
        {
        }
    }

    public class TimePickerRenderer : TimePickerRendererBase<AEditText>
    {
        public TimePickerRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// This is a plain edit text that never shows the element's time or opens a picker dialog,
        /// unlike Xamarin.Forms.
        /// </summary>
        protected override AEditText CreateNativeControl() => new AEditText(Context);
    }

    public class ImageRenderer : ViewRenderer<Image, AImageView>
    {
        public ImageRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// The image view stays empty because the element's Source is never loaded in this stub,
        /// unlike Xamarin.Forms.
        /// </summary>
        protected override AImageView CreateNativeControl() => new AImageView(Context);
    }

    public class SearchBarRenderer : ViewRenderer<SearchBar, ASearchView>
    {
        public SearchBarRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// The search view never gets the SearchBar's text or placeholder, and never reports
        /// searches back to it, unlike Xamarin.Forms.
        /// </summary>
        protected override ASearchView CreateNativeControl() => new ASearchView(Context);
    }

    /// <summary>
    /// The frame's background, border, corner radius and shadow are not drawn in this stub, unlike
    /// Xamarin.Forms.
    /// </summary>
    public class FrameRenderer : VisualElementRenderer<Frame>
    {
        public FrameRenderer(Context context) : base(context)
        {
        }
    }
}
