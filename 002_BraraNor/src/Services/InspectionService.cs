/*
 * Lazily created singleton that deletes an inspection together with its custom data values and its
 * observations with their related data.
 */
using BraraNor.DataProvider.Abstraction;

namespace BraraNor.Services
{
    public sealed class InspectionService
    {
        static InspectionService _Instance;
        public static InspectionService Instance => _Instance ?? (_Instance = new InspectionService());
        InspectionService() { }

        public void DeleteInspectionAndRelatedData(int inspectionId)
        {
            // Steps run in a fixed order: custom data values first, then observations and their
            // related data, and the inspection row last, each through a freshly created provider
            // disposed after use.
            using (var customDataValueProvider = ServiceLocator.Current.Get<ICustomDataValueProvider>(forceNewInstance: true))
            {
                customDataValueProvider.DeleteByInspectionId(inspectionId);
            }
            ObservationService.Instance.DeleteObservationsAndRelatedDataByInspectionId(inspectionId);
            using (var inspectionProvider = ServiceLocator.Current.Get<IInspectionProvider>(forceNewInstance: true))
            {
                inspectionProvider.DeleteById(inspectionId);
            }
        }
    }
}
