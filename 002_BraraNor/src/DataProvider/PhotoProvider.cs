/*
 * Stores photo records in a Lex.Db table with generated keys, and each photo points to its owner
 * through entityType and entityId. Selects filter the full table by that pair. Deletes first
 * gather the matching photo ids and then pass them to DeleteById. Deleting by inspection asks
 * ServiceLocator for IObservationProvider, because photos are stored against observations, not
 * inspections.
 */
using System.Collections.Generic;
using System.Linq;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using BraraNor.Services;

namespace BraraNor.DataProvider
{
    /// <summary>
    /// Photo records under local keys, found by the kind and id of the record they belong to.
    /// </summary>
    public sealed class PhotoProvider : BaseProvider<Photo>, IPhotoProvider
    {
        public PhotoProvider()
        {
            LexInstance.Map<Photo>().Automap(i => i.Id, true);
            LexInstance.Initialize();
        }

        public void DeleteByIncidentId(int incidentId)
        {
            DeleteById(SelectPhotoIdByIncidentId(incidentId));
        }

        /// <summary>
        /// Photos belong to the observations of an inspection, so those are the ones deleted.
        /// </summary>
        public void DeleteByInspectionId(int inspectionId)
        {
            // The observation provider is disposed at the end of the using block, so it is held
            // only while the ids are read.
            using (var observationDb = ServiceLocator.Current.Get<IObservationProvider>(true))
            {
                // An inspection with no observations gives an empty id array, so no photo is
                // matched or deleted.
                DeleteByObservationId(observationDb.SelectByInspectionId(inspectionId).Select(o => o.Id).ToArray());
            }
        }

        public void DeleteByObservationId(int[] observationIdList)
        {
            // Only OBSERVATION photos are matched, so an issue or incident photo with the same
            // entityId stays. Each call scans the whole table.
            DeleteById(Table.Where(p => p.entityType == Photo.PhotoEntityType.OBSERVATION && observationIdList.Contains(p.entityId)).Select(p => p.Id).ToArray());
        }

        public void DeleteByOpenIssueId(int issueId)
        {
            DeleteById(SelectPhotoIdByOpenIssueId(issueId));
        }

        public List<Photo> SelectByEntityTypeAndId(Photo.PhotoEntityType entityType, int entityId)
        {
            // ToList returns a new list on each call, so callers can change it without touching
            // the table.
            return Table.Where(p => p.entityType == entityType && p.entityId == entityId).ToList();
        }

        public IEnumerable<Photo> SelectByObservationId(int observationId)
        {
            return SelectByEntityTypeAndId(Photo.PhotoEntityType.OBSERVATION, observationId);
        }

        public List<Photo> SelectByOpenIssueId(int openIssueId)
        {
            return SelectByEntityTypeAndId(Photo.PhotoEntityType.ISSUE, openIssueId);
        }

        public int[] SelectPhotoIdByIncidentId(int incidentId)
        {
            return SelectByEntityTypeAndId(Photo.PhotoEntityType.INCIDENT, incidentId).Select(p => p.Id).ToArray();
        }

        public int[] SelectPhotoIdByObservationId(int observationId)
        {
            return SelectByEntityTypeAndId(Photo.PhotoEntityType.OBSERVATION, observationId).Select(p => p.Id).ToArray();
        }

        public int[] SelectPhotoIdByOpenIssueId(int openIssueId)
        {
            return SelectByEntityTypeAndId(Photo.PhotoEntityType.ISSUE, openIssueId).Select(p => p.Id).ToArray();
        }

        /// <summary>
        /// Photos with no local thumbnail (not downloaded yet) are left out.
        /// </summary>
        public string[] SelectThumbnailLocalPathsByEntityId(Photo.PhotoEntityType entityType, int entityId)
        {
            // Paths keep the photos' table order; a null or empty thumbnail path is dropped, so
            // the array can be shorter than the photo count.
            return SelectByEntityTypeAndId(entityType, entityId).Select(p => p.imageThumbnailLocalPath).Where(path => !string.IsNullOrEmpty(path)).ToArray();
        }

        public Photo[] SelectUncorrectedPhotosByIssueIdArray(int[] idArray)
        {
            // Returns only issue photos not yet marked corrected whose issue id is in the array;
            // an empty array gives an empty result.
            return Table.Where(p => p.entityType == Photo.PhotoEntityType.ISSUE && !p.corrected && idArray.Contains(p.entityId)).ToArray();
        }
    }
}
