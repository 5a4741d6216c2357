using System;
using System.Globalization;
using BraraNor.ViewModel;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// A photo's look in the photo controls, from its preview bytes (null when there are none:
    /// the camera icon that invites taking one is shown).
    /// </summary>
    public abstract class BytesToObservedPhoto : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var bytes = (value as PhotoViewModel)?.PreviewBytes;
            return Convert(bytes != null && bytes.Length > 0 ? bytes : null);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        protected abstract object Convert(byte[] photo);
    }

    /// <summary>
    /// A photo fills its cell; the camera icon sits in the middle.
    /// </summary>
    public class BytesToObservedPhotoAlignment : BytesToObservedPhoto
    {
        protected override object Convert(byte[] photo) => photo != null ? LayoutOptions.Fill : LayoutOptions.Center;
    }

    /// <summary>
    /// A photo fills its cell; the camera icon keeps its shape.
    /// </summary>
    public class BytesToObservedPhotoAspect : BytesToObservedPhoto
    {
        protected override object Convert(byte[] photo) => photo != null ? Aspect.AspectFill : Aspect.AspectFit;
    }

    /// <summary>
    /// A photo takes the cell's height (-1, no request); the camera icon is drawn small.
    /// </summary>
    public class BytesToObservedPhotoHeight : BytesToObservedPhoto
    {
        protected override object Convert(byte[] photo) => photo != null ? -1d : 45d;
    }

    /// <summary>
    /// A photo's preview bytes as an image, else the camera icon.
    /// </summary>
    public class BytesToObservedPhotoPreview : BytesToObservedPhoto
    {
        protected override object Convert(byte[] photo) => photo != null ? ImageSource.FromStream(() => new System.IO.MemoryStream(photo)) : ImageSource.FromFile("photo_take_icon_45.png");
    }
}
