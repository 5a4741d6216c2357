/*
 * Extends Image with drawing state: line and text colors, text, text position, draw mode, photo
 * bytes and a view model, all as two-way bindable properties so edits flow back to bound sources.
 * It does no drawing or saving itself. Its command methods (clear, orientation change, save,
 * cancel) only raise events, and label and color changes call single stored callbacks. When
 * nothing is attached, every command is a silent no-op.
 */
using System;
using BraraNor.Interfaces;
using BraraNor.ViewModel;
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    public class ImageWithTouch : Image
    {
        /// <summary>
        /// Uses the expression-based Create overload: the default is red, and two-way binding
        /// writes changes back to the source.
        /// </summary>
        public static readonly BindableProperty CurrentLineColorProperty = BindableProperty.Create<ImageWithTouch, Color>(
            w => w.CurrentLineColor, Color.Red, BindingMode.TwoWay, null, null, null, null);

        /// <summary>
        /// No default value is given, so PhotoBytes is null until a photo is set; readers must
        /// handle null.
        /// </summary>
        public static readonly BindableProperty PhotoBytesProperty = BindableProperty.Create(
            propertyName: nameof(PhotoBytes),
            returnType: typeof(byte[]),
            declaringType: typeof(ImageWithTouch),
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty CurrentTextColorProperty =
            BindableProperty.Create<ImageWithTouch, Color>(w => w.CurrentTextColor, Color.Red, BindingMode.TwoWay, null, null, null, null);

        /// <summary>
        /// Holds a Point, defaulting to the origin (0,0).
        /// </summary>
        public static readonly BindableProperty CurrentTextRectProperty =
            BindableProperty.Create<ImageWithTouch, Point>(w => w.CurrentTextRect, new Point(), BindingMode.TwoWay, null, null, null, null);

        public static readonly BindableProperty CurrentTextProperty =
            BindableProperty.Create<ImageWithTouch, string>(w => w.CurrentText, "", BindingMode.TwoWay, null, null, null, null);

        /// <summary>
        /// Defaults to null, so CurrentPhotoViewModel stays null until bound or assigned.
        /// </summary>
        public static readonly BindableProperty CurrentPhotoViewModelProperty = BindableProperty.Create<ImageWithTouch, PhotoViewModel>(
            w => w.CurrentPhotoViewModel, null, BindingMode.TwoWay, null, null, null, null);

        /// <summary>
        /// Drawing is the default mode.
        /// </summary>
        public static readonly BindableProperty CurrentDrawModeProperty = BindableProperty.Create<ImageWithTouch, DrawMode>(
            w => w.CurrentDrawMode, DrawMode.Draw, BindingMode.TwoWay, null, null, null, null);

        /// <summary>
        /// Each of these holds one delegate: assigning replaces the previous callback, whereas the
        /// events below accumulate subscribers.
        /// </summary>
        public Action<string> OnLabelChange { get; set; }
        public Action OnDrawColorChange { get; set; }

        public DrawMode CurrentDrawMode
        {
            get => (DrawMode) GetValue(CurrentDrawModeProperty);
            set => SetValue(CurrentDrawModeProperty, value);
        }

        public PhotoViewModel CurrentPhotoViewModel
        {
            get => ((PhotoViewModel) GetValue(CurrentPhotoViewModelProperty));
            set => SetValue(CurrentPhotoViewModelProperty, value);
        }

        public string CurrentText
        {
            get => (string) (GetValue(CurrentTextProperty));
            set => SetValue(CurrentTextProperty, value);
        }

        public Point CurrentTextRect
        {
            get => (Point) (GetValue(CurrentTextRectProperty));
            set => SetValue(CurrentTextRectProperty, value);
        }

        public Color CurrentTextColor
        {
            get => (Color) (GetValue(CurrentTextColorProperty));
            set => SetValue(CurrentTextColorProperty, value);
        }

        public Color CurrentLineColor
        {
            get => (Color) GetValue(CurrentLineColorProperty);
            set => SetValue(CurrentLineColorProperty, value);
        }

        public event EventHandler OnClearDraw;

        public byte[] PhotoBytes
        {
            get => (byte[]) GetValue(PhotoBytesProperty);
            set => SetValue(PhotoBytesProperty, value);
        }

        public event EventHandler OnClearAll;
        public event EventHandler<OrientationChangeEventArgs> OnOrientationChange;
        public event EventHandler<SavePhotoEventArgs> OnSave;
        public event EventHandler OnCancel;

        /// <summary>
        /// The null-conditional invoke makes this a no-op when no handler is subscribed.
        /// </summary>
        public void ClearDraw()
        {
            OnClearDraw?.Invoke(this, EventArgs.Empty);
        }

        public void ClearAll()
        {
            OnClearAll?.Invoke(this, EventArgs.Empty);
        }

        public void ChangeOrientation(DeviceOrientations orientation)
        {
            // Wraps the requested orientation in event args; subscribers perform the actual
            // change.
            OnOrientationChange?.Invoke(this, new OrientationChangeEventArgs {orientation = orientation});
        }

        public void SavePhoto(string fileName)
        {
            // The file name is passed through unchanged; this class does no saving itself.
            OnSave?.Invoke(this, new SavePhotoEventArgs {FileName = fileName});
        }

        public void Cancel()
        {
            OnCancel?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Replaces any earlier callback; passing null makes ChangeLabel do nothing.
        /// </summary>
        public void SetOnLableChange(Action<string> action)
        {
            OnLabelChange = action;
        }

        public void SetOnDrawColorChange(Action action)
        {
            OnDrawColorChange = action;
        }

        /// <summary>
        /// Forwards the label to whatever callback was last set through SetOnLableChange or the
        /// OnLabelChange property.
        /// </summary>
        public void ChangeLabel(string label)
        {
            OnLabelChange?.Invoke(label);
        }

        public void DrawColorChange()
        {
            OnDrawColorChange?.Invoke();
        }
    }
}
