// Stands in for Android.Views, Android.Views.InputMethods, Android.Widget and Android.Text of Mono.Android: native
// views keep what the app sets on them (text, colours, ellipsizing, background, content description, size) so the
// device can print it; taps and long presses are raised by PerformClick/PerformLongClick. Nothing is rasterised
// except through Draw onto a bitmap canvas.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    /// <summary>
    /// Keeps on each native view what the app sets on it, for the device to read back. Layout hands
    /// a new size to OnSizeChanged and then always calls OnLayout. PerformClick and
    /// PerformLongClick raise the Click and LongClick events. BuildDrawingCache paints a view onto
    /// a bitmap through Draw and OnDraw, and a ViewGroup holds its children and sets their Parent.
    /// </summary>
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Flags]
    public enum SoftInput
    {
        AlwaysHidden = 0x3,
        AdjustPan = 0x20,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        Fullscreen = 0x400,
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
    }

    public class MotionEvent : Java.Lang.Object
    {
        float x, y;

        public MotionEventActions Action { get; private set; }

        /// <summary>
        /// Device hook: a touch at (x, y) in the view's pixels.
        /// </summary>
        public static MotionEvent Obtain(MotionEventActions action, float x, float y) => new MotionEvent { Action = action, x = x, y = y };
        public float GetX() => x;
        public float GetY() => y;
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent)
        {
        }

        public WindowManagerFlags Flags { get; set; }
    }

    /// <summary>
    /// The activity's window; Fullscreen in its flags hides the status bar.
    /// </summary>
    public class Window : Java.Lang.Object
    {
        public virtual WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
    }

    public class View : Java.Lang.Object
    {
        Bitmap drawingCache;

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public virtual Content.Res.Resources Resources => Context?.Resources ?? Content.Res.Resources.System;
        public ViewGroup Parent { get; internal set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public int MinimumHeight { get; private set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public virtual ViewStates Visibility { get; set; }
        public virtual bool IsShown => Visibility == ViewStates.Visible && (Parent == null || Parent.IsShown);
        public virtual bool Enabled { get; set; } = true;
        public virtual string ContentDescription { get; set; }
        public virtual Drawable Background { get; set; }
        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }
        public virtual bool DrawingCacheEnabled { get; set; }

        /// <summary>
        /// The view drawn onto a bitmap of its size, once BuildDrawingCache ran with the cache enabled.
        /// </summary>
        public virtual Bitmap DrawingCache => drawingCache;
        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;

        /// <summary>
        /// Device hook: a tap. True when a listener took it.
        /// </summary>
        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        /// <summary>
        /// Device hook: a long press. True when a listener handled it.
        /// </summary>
        public bool PerformLongClick()
        {
            var args = new LongClickEventArgs(true);
            LongClick?.Invoke(this, args);
            return LongClick != null && args.Handled;
        }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // The raw measure specs are stored as the measured size, while Android decodes each
            // spec's mode and size and lets OnMeasure set it.
            MeasuredWidth = widthMeasureSpec;
            MeasuredHeight = heightMeasureSpec;
        }

        /// <summary>
        /// Places the view; a new size is reported through OnSizeChanged.
        /// </summary>
        public void Layout(int l, int t, int r, int b)
        {
            int oldWidth = Width, oldHeight = Height;
            Width = r - l;
            Height = b - t;
            // Only a change of size counts as changed here, while Android also passes true to
            // OnLayout when the view merely moved.
            bool changed = Width != oldWidth || Height != oldHeight;
            if (changed)
            {
                OnSizeChanged(Width, Height, oldWidth, oldHeight);
            }
            OnLayout(changed, l, t, r, b);
        }

        protected virtual void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }

        protected internal virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
        }

        protected internal virtual void OnDraw(Canvas canvas)
        {
        }

        /// <summary>
        /// Runs only the view's own OnDraw: unlike Android's View.draw, no background is painted
        /// and a ViewGroup draws no children.
        /// </summary>
        public virtual void Draw(Canvas canvas) => OnDraw(canvas);
        public virtual bool OnTouchEvent(MotionEvent e) => false;

        /// <summary>
        /// Nothing is painted ahead of time here: the device reads the views when it prints the screen.
        /// </summary>
        public virtual void Invalidate()
        {
        }

        public virtual void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public virtual void SetMinimumHeight(int minHeight) => MinimumHeight = minHeight;

        public virtual void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public virtual void BuildDrawingCache()
        {
            if (DrawingCacheEnabled && Width > 0 && Height > 0)
            {
                drawingCache = Bitmap.CreateBitmap(Width, Height, Bitmap.Config.Argb8888);
                Draw(new Canvas(drawingCache));
            }
        }

        public virtual void DestroyDrawingCache() => drawingCache = null;

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }
    }

    public abstract class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        protected ViewGroup(Context context) : base(context)
        {
        }

        public virtual int ChildCount => children.Count;
        public virtual View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public virtual void AddView(View child)
        {
            // Android throws when the child already has a parent; here the child is added
            // regardless.
            children.Add(child);
            child.Parent = this;
        }

        public virtual void RemoveViewAt(int index)
        {
            children[index].Parent = null;
            children.RemoveAt(index);
        }

        protected abstract override void OnLayout(bool changed, int l, int t, int r, int b);

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum ImeAction
    {
        Done = 6,
        ImeFlagNoAccessoryAction = 0x20000000,
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 0x1,
        TextFlagCapSentences = 0x4000,
        TextFlagAutoCorrect = 0x8000,
        TextFlagAutoComplete = 0x10000,
        TextFlagMultiLine = 0x20000,
    }

    public class TextUtils : Java.Lang.Object
    {
        /// <summary>
        /// Where a text too long for its lines is cut with an ellipsis.
        /// </summary>
        public sealed class TruncateAt : Java.Lang.Object
        {
            readonly string name;

            TruncateAt(string name)
            {
                this.name = name;
            }

            public static TruncateAt Start { get; } = new TruncateAt("start");
            public static TruncateAt Middle { get; } = new TruncateAt("middle");
            public static TruncateAt End { get; } = new TruncateAt("end");
            /// <summary>
            /// Gives lower-case names, while Android's TruncateAt is a Java enum whose ToString
            /// gives the upper-case constant name.
            /// </summary>
            public override string ToString() => name;
        }
    }

    public class TextPaint : Paint
    {
        public TextPaint(PaintFlags flags) : base(flags)
        {
        }
    }

    public abstract class Layout : Java.Lang.Object
    {
        public virtual int Height { get; protected set; }

        /// <summary>
        /// Glyphs are not rasterised on this device; the text's box is measured only.
        /// </summary>
        public virtual void Draw(Canvas c)
        {
        }

        public sealed class Alignment : Java.Lang.Object
        {
            public static Alignment AlignCenter { get; } = new Alignment();
        }
    }

    /// <summary>
    /// Text wrapped to a width, each character taken as half the text size wide.
    /// </summary>
    public class DynamicLayout : Layout
    {
        /// <summary>
        /// Alignment and includepad are ignored here, unlike Android. With width 200 and text size
        /// 20, a line holds 20 characters, so a 45-character paragraph takes 3 lines and, with
        /// spacing 1 and 0, a height of 60.
        /// </summary>
        public DynamicLayout(string @base, TextPaint paint, int width, Alignment align, float spacingmult, float spacingadd, bool includepad)
        {
            int perLine = Math.Max(1, (int)(width / (paint.TextSize / 2)));
            int lines = @base.Split('\n').Sum(p => Math.Max(1, (p.Length + perLine - 1) / perLine));
            Height = (int)Math.Ceiling(lines * (paint.TextSize * spacingmult + spacingadd));
        }
    }
}

namespace Android.Text.Format
{
    public class DateFormat : Java.Lang.Object
    {
        /// <summary>
        /// Follows the device's culture: a 24-hour clock unless its short time pattern uses 'h'.
        /// </summary>
        public static bool Is24HourFormat(Context context) => !CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains('h');
    }
}

namespace Android.Widget
{
    using Android.Text;
    using Android.Views;

    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public virtual string Text { get; set; }
        public virtual string Hint { get; set; }
        public virtual InputTypes InputType { get; set; }
        public virtual Views.InputMethods.ImeAction ImeOptions { get; set; }
        public virtual TextUtils.TruncateAt Ellipsize { get; set; }
        public virtual int MaxLines { get; private set; } = int.MaxValue;
        public virtual int MinLines { get; private set; }
        public int CurrentTextColor { get; private set; } = Color.Black;
        public Drawable StartDrawable { get; private set; }

        public virtual void SetLines(int lines)
        {
            MinLines = lines;
            MaxLines = lines;
        }

        public virtual void SetMaxLines(int maxLines) => MaxLines = maxLines;
        public virtual void SetTextColor(Color color) => CurrentTextColor = color;
        /// <summary>
        /// Keeps only the left drawable and drops the top, right and bottom ones, which Android
        /// shows.
        /// </summary>
        public virtual void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) => StartDrawable = left;
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public Drawable Drawable { get; private set; }
        public ScaleType ImageScaleType { get; private set; }
        public virtual void SetImageDrawable(Drawable drawable) => Drawable = drawable;
        public virtual void SetScaleType(ScaleType scaleType) => ImageScaleType = scaleType;

        public sealed class ScaleType : Java.Lang.Object
        {
            public static ScaleType Center { get; } = new ScaleType();
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        /// <summary>
        /// Places no children, unlike Android's LinearLayout, which lines them up along its
        /// orientation.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }
    }

    public class SearchView : LinearLayout
    {
        public SearchView(Context context) : base(context)
        {
        }

        public virtual string Query { get; private set; }
        /// <summary>
        /// The submit flag is ignored: Android hands the query to its listener when it is true.
        /// </summary>
        public virtual void SetQuery(string query, bool submit) => Query = query;
    }

    public interface IAdapter : Android.Runtime.IJavaObject
    {
        int Count { get; }
    }

    public interface IListAdapter : IAdapter
    {
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    public abstract class AdapterView<T> : AdapterView where T : IAdapter
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        public virtual T Adapter { get; set; }
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        protected AbsListView(Context context) : base(context)
        {
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h)
            {
            }
        }
    }
}
