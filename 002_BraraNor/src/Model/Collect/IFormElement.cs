/*
 * Shared shape of a form element: an id, a label, the input control string, and a nullable
 * Required flag.
 */
namespace BraraNor.Model.Collect
{
    public interface IFormElement
    {
        string ElementId { get; set; }

        string Label { get; set; }

        string InputControl { get; set; }

        bool? Required { get; set; }
    }
}
