/*
 * Lazily created singleton that loads every inspection type through a new provider and returns
 * them sorted by display order.
 */
using System.Collections.ObjectModel;
using System.Linq;

using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;

namespace BraraNor.Services
{
    public class InspectionTypeService
    {
        static InspectionTypeService _Instance;
        public static InspectionTypeService Instance => _Instance ?? (_Instance = new InspectionTypeService());
        InspectionTypeService() { }

        public Collection<InspectionType> GetOrderedInspectionTypeList()
        {
            using (var inspectionTypeProvider = ServiceLocator.Current
                .Get<IInspectionTypeProvider>(forceNewInstance: true))
            {
                // Sorted ascending by displayOrder, so values 3, 1, 2 come back as 1, 2, 3;
                // ToArray runs the query while the provider is still open, before the using block
                // disposes it.
                var inspectionTypes = new Collection<InspectionType>(inspectionTypeProvider
                    .SelectAll()
                    .OrderBy(i => i.displayOrder)
                    .ToArray());
                return inspectionTypes;
            }
        }
    }
}
