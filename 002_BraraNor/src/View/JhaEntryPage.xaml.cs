using System.Linq;
using BraraNor.View.Factory;
using BraraNor.ViewModel;
using Xamarin.Forms;

namespace BraraNor.View
{
    /// <summary>
    /// A JHA or PTT form: one control per element of the form's view model, in the definition's
    /// layout, and Save in the toolbar.
    /// </summary>
    public partial class JhaEntryPage : GarnoTecPage
    {
        public JhaEntryPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ElementsLayout.Children.Clear();
            if (BindingContext is CollectEntryViewModel viewModel)
            {
                var views = new CollectElementFactory().CreateFromViewModel(viewModel.FormElements);
                for (int i = 0; i < views.Length; i++)
                {
                    // The part of the control that is tapped is named after the element.
                    (Tappable(views[i]) ?? views[i]).AutomationId = viewModel.FormElements[i].Id;
                    ElementsLayout.Children.Add(views[i]);
                }
            }
        }

        static Xamarin.Forms.View Tappable(Element element)
        {
            if (element is Xamarin.Forms.View view && view.GestureRecognizers.Count > 0)
            {
                return view;
            }
            return ((IElementController)element).LogicalChildren.Select(Tappable).FirstOrDefault(v => v != null);
        }
    }
}
