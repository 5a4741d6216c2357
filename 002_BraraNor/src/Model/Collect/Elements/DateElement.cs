/*
 * Marker element type for date inputs; adds nothing to FormElement.
 */
namespace BraraNor.Model.Collect.Elements
{
    public class DateElement : FormElement
    {
    }
}
