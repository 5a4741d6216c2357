/*
 * Marker element type for combined date and time inputs, adding no members.
 */
namespace BraraNor.Model.Collect.Elements
{
    public class DateTimeElement : FormElement
    {
    }
}
