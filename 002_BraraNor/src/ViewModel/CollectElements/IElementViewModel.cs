/*
 * Declares a form element with an ID, a required flag, an input control name and a form response.
 */
namespace BraraNor.ViewModel.CollectElements
{
    public interface IElementViewModel
    {
        string Id { get; }
        bool IsRequired { get; }
        string InputControl { get; }
        object GetFormResponse();
    }
}
