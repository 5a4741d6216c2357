/*
 * Select list allowing several options, adding nothing beyond SelectListElement's options.
 */
using Newtonsoft.Json;

namespace BraraNor.Model.Collect.Elements
{
    public class MultiSelectListElement : SelectListElement
    {
    }
}
