using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using BraraNor.Services;

namespace BraraNor.DataProvider
{
    /// <summary>
    /// Incidents own their custom data values and photos, which are kept in separate providers.
    /// </summary>
    public sealed class IncidentProvider : BaseProvider<Incident>, IIncidentProvider
    {
        public IncidentProvider()
        {
            LexInstance.Map<Incident>().Automap(i => i.Id, true);
            LexInstance.Initialize();
        }

        /// <summary>
        /// Deletes the incident with the specified id and calls the delete
        /// method for the Custom Data provider to delete all custom data
        /// values associated with the incident and the Photo provider
        /// to delete all photo records associated with the incident.
        /// </summary>
        /// <param name="id"></param>
        public void DeleteIncidentWithAssociations(int id)
        {
            // The incident row is removed first; if a later delete throws, custom data or photos
            // can remain for an id that no longer exists.
            DeleteById(id);
            using (var customDataDb = ServiceLocator.Current.Get<ICustomDataValueProvider>())
            {
                customDataDb.DeleteByIncidentId(id);
            }
            using (var photoDb = ServiceLocator.Current.Get<IPhotoProvider>())
            {
                photoDb.DeleteByIncidentId(id);
            }
        }
    }
}
