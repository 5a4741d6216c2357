using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    /// <summary>
    /// Entry with an icon (a drawable name) shown at its start.
    /// </summary>
    public class ImageEntry : Entry
    {
        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create(nameof(Image), typeof(string), typeof(ImageEntry), null);

        public string Image
        {
            get => (string)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }
    }
}
