/*
 * Turns element view models into Xamarin.Forms controls, choosing each control by its InputControl
 * string. Views come back in the same order as the input. An unrecognised key yields a text label
 * naming that key instead of an exception.
 */
using BraraNor.View.Custom;
using BraraNor.ViewModel;
using BraraNor.ViewModel.CollectElements;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace BraraNor.View.Factory
{
    public class CollectElementFactory
    {
        /// <summary>
        /// Returns one view per input view model, so an empty array gives an empty result.
        /// </summary>
        public Xamarin.Forms.View[] CreateFromViewModel(IElementViewModel[] viewModels)
        {
            var elementViews = new List<Xamarin.Forms.View>();
            foreach (var viewModel in viewModels)
            {
                // The keys are matched as exact, case-sensitive strings, so "SingleSelect" would
                // fall through to the default label.
                switch (viewModel.InputControl)
                {
                    case ("singleselect"):
                        // The as cast yields null when the view model is not of the named type,
                        // and that null is what the control constructor then receives.
                        elementViews.Add(new ValuePicker(viewModel as SingleSelectListViewModel, StackOrientation.Vertical));
                        break;

                    case ("multiselect"):
                        elementViews.Add(new MultiValuePicker(viewModel as MultiPickerElementViewModel)); 
                        break;

                    case ("dateandtime"):
                        elementViews.Add(new DateTimePicker(viewModel as DateTimeElementViewModel));
                        break;

                    case ("score"):
                        elementViews.Add(new ScoreElementControl(viewModel as ScoreElementViewModel));
                        break;
                    case ("rating"):
                        elementViews.Add(new RatingValuePicker(viewModel as RatingValuePickerViewModel));
                        break;
                    // "textarea" and "text" produce the same vertically stacked CommentsPicker.
                    case ("textarea"):
                        elementViews.Add(new CommentsPicker(viewModel as TextElementViewModel, StackOrientation.Vertical));
                        break;
                    case ("text"):
                        elementViews.Add(new CommentsPicker(viewModel as TextElementViewModel, StackOrientation.Vertical));
                        break;
                    // The snt_ keys reuse the generic single and multi pickers with GarnoTec view
                    // models.
                    case ("snt_select"):
                        elementViews.Add(new ValuePicker(viewModel as GarnoTecSelectViewModel, StackOrientation.Vertical));
                        break;
                    case ("snt_multi_select"):
                        elementViews.Add(new MultiValuePicker(viewModel as GarnoTecMultiSelectViewModel));
                        break;
                    default:
                        elementViews.Add(new Label { Text = $"Unsupported element - {viewModel.InputControl}" });
                        break;
                }
            }
            return elementViews.ToArray();
        }
    }
}
