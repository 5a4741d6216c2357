/*
 * Select list permitting one option; adds no members to SelectListElement.
 */
namespace BraraNor.Model.Collect.Elements
{
    public class SingleSelectListElement : SelectListElement
    {
    }

}
