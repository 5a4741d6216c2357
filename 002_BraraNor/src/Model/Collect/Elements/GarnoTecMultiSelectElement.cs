/*
 * Multi-pick variant of the entity picker, adding nothing to GarnoTecSelectElement.
 */
namespace BraraNor.Model.Collect.Elements
{
    public class GarnoTecMultiSelectElement : GarnoTecSelectElement
    {
    }
}
