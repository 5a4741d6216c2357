/*
 * Marker element type for time inputs; adds nothing to FormElement.
 */
namespace BraraNor.Model.Collect.Elements
{
    public class TimeElement : FormElement
    {
    }
}
