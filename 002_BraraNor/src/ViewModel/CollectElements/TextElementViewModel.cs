/*
 * Wraps a text form element as a comment-style picker view model, copying its id and input control
 * and returning the entered text as the form response.
 */
using BraraNor.Model.Collect.Elements;
using BraraNor.Model.Collect.Responses;
using BraraNor.Delegates;

namespace BraraNor.ViewModel.CollectElements
{
    public class TextElementViewModel : CommentsPickerViewModel, IElementViewModel
    {
        /// <summary>
        /// A missing Required flag counts as not required.
        /// </summary>
        public TextElementViewModel(TextElement textElement, string value, INavigationDelegate navigationDelegate)
            : base(textElement.Label, value, textElement.Required != null && textElement.Required.Value, navigationDelegate, null)
        {
            Id = textElement.ElementId;
            InputControl = textElement.InputControl;
        }

        public string Id { get; set; }
        public string InputControl { get; private set; }

        public object GetFormResponse()
        {
            return this.Value;
        }
    }
}
