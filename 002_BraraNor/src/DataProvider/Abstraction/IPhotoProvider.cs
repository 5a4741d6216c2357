/*
 * Defines data access for photos attached to incidents, inspections, observations and open issues.
 * It covers deletion by owner, lookups of photo ids and thumbnail paths, and an uncorrected-photo
 * query over several issue ids.
 */
using BraraNor.Interfaces;
using BraraNor.Model;
using System;
using System.Collections.Generic;

namespace BraraNor.DataProvider.Abstraction
{
    public interface IPhotoProvider : IBaseProvider<Photo>, IDisposable
    {
        void DeleteByIncidentId(int incidentId);
        void DeleteByInspectionId(int inspectionId);
        /// <summary>
        /// Takes an array of observation ids, unlike the other delete methods, which take one owner
        /// id.
        /// </summary>
        void DeleteByObservationId(int[] observationIdList);
        void DeleteByOpenIssueId(int issueId);
        /// <summary>
        /// Declares its own Save for Photo that returns an int.
        /// </summary>
        int Save(Photo photo);
        List<Photo> SelectByEntityTypeAndId(Photo.PhotoEntityType entityType, int entityId);
        IEnumerable<Photo> SelectByObservationId(int observationId);
        List<Photo> SelectByOpenIssueId(int openIssueId);
        int[] SelectPhotoIdByIncidentId(int incidentId);
        int[] SelectPhotoIdByObservationId(int observationId);
        int[] SelectPhotoIdByOpenIssueId(int openIssueId);
        /// <summary>
        /// Returns local thumbnail paths for one entity, chosen by Photo.PhotoEntityType and id.
        /// </summary>
        string[] SelectThumbnailLocalPathsByEntityId(Photo.PhotoEntityType entityType, int entityId);
        /// <summary>
        /// Batch lookup: one call with an array of issue ids instead of one call per issue.
        /// </summary>
        Photo[] SelectUncorrectedPhotosByIssueIdArray(int[] idArray);
    }
}
