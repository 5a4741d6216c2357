/*
 * Number picker layout whose outer content view shows a shadow on every platform except iOS.
 */
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    public partial class IntNumberPicker : StackLayout
    {
        public IntNumberPicker()
        {
            InitializeComponent();
            OuterContentView.HasShadow = Device.RuntimePlatform == Device.iOS ? false : true;
        }
    }
}
