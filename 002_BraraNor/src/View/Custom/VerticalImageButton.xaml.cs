/*
 * A XAML-defined layout whose TextColor and Icon properties read and write the colour of its
 * TextLabel and the source of its Image.
 */
using BraraNor.Converters;
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    public partial class VerticalImageButton : StackLayout
    {
        public VerticalImageButton()
        {
            // Creates the TextLabel and Image child elements, so it must run before TextColor or
            // Icon is used.
            InitializeComponent();
        }

        public Color TextColor { get => this.TextLabel.TextColor; set => TextLabel.TextColor = value; }
        public ImageSource Icon { set => Image.Source = value; get => Image.Source; }
    }
}
