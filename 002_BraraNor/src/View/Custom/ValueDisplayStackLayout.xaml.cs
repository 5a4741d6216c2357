/*
 * StackLayout that fills itself from the first ValueDisplayTableViewModel binding context it
 * receives, adding one child control per contained ValueDisplayViewModel and choosing the control
 * by the length of each value.
 */
using BraraNor.ViewModel.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View.Custom
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValueDisplayStackLayout : StackLayout
    {
        public ValueDisplayStackLayout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set once the children are added, so later binding context changes don't append
        /// duplicates.
        /// </summary>
        bool didLayoutTable = false;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (!didLayoutTable && BindingContext != null && BindingContext is ValueDisplayTableViewModel)
            {
                foreach (ValueDisplayViewModel vdViewModel in (BindingContext as ValueDisplayTableViewModel).ValueDisplayViewModels)
                {
                    // Values longer than 140 characters get a ValueDisplayVertical; null values or
                    // shorter ones, such as 100 characters, get a ValueDisplay.
                    if (vdViewModel.Value != null && vdViewModel.Value.Length > 140)
                    {
                        this.Children.Add(new ValueDisplayVertical(vdViewModel));
                    }
                    else
                    {
                        this.Children.Add(new ValueDisplay(vdViewModel));
                    }
                }

                didLayoutTable = true;
            }
        }
    }
}
