/*
 * Deletes observations together with the photos, custom values, unsafe details and corrected
 * details tied to them. Callers start either from an inspection id, which is first resolved to
 * observation ids, or from an explicit id list. Both paths reach one private routine that receives
 * already-open providers. Providers come from the service locator and are disposed before each
 * public method returns.
 */
using BraraNor.DataProvider;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using System;
using System.Linq;

namespace BraraNor.Services
{
    public sealed class ObservationService
    {
        private static ObservationService _Instance;

        public static ObservationService Instance
        {
            get
            {
                return _Instance ?? (_Instance = new ObservationService());
            }
        }

        private ObservationService()
        {
        }
        /// <summary>
        /// Collects the ids inside a provider scope that closes before deletion opens its own
        /// providers; an inspection with no observations deletes nothing.
        /// </summary>
        public void DeleteObservationsAndRelatedDataByInspectionId(int inspectionId)
        {
            int[] observationIdList = null;

            using (var observationDb = ServiceLocator.Current.Get<IObservationProvider>(true))
            {
                observationIdList = observationDb.SelectByInspectionId(inspectionId)
                    .Select(o => o.Id)
                    .ToArray();
            }

            if (observationIdList != null && observationIdList.Length > 0)
            {
                DeleteObservationsAndRelatedData(observationIdList);
            }
        }


        public void DeleteObservationsAndRelatedData(int[] observationIdList)
        {
            // All five providers are opened before the null check, so a null list still opens and
            // then disposes them.
            var observationDb = (ObservationProvider)ServiceLocator.Current.Get<IObservationProvider>(true);
            var unsafeDetailsDb = (UnsafeDetailsProvider)ServiceLocator.Current.Get<IUnsafeDetailsProvider>(true);
            var correctedDetailsDb = (CorrectedDetailsProvider)ServiceLocator.Current.Get<ICorrectedDetailsProvider>(true);
            var customValuesDb = ServiceLocator.Current.Get<ICustomDataValueProvider>(true);
            var photosDb = ServiceLocator.Current.Get<IPhotoProvider>(true);

            try
            {

                if(observationIdList != null)
                {
                    DeleteObservationAndRelatedData(observationIdList, observationDb, unsafeDetailsDb, correctedDetailsDb, customValuesDb, photosDb);
                }
                
            }
            finally
            {
                observationDb.Dispose();
                unsafeDetailsDb.Dispose();
                correctedDetailsDb.Dispose();
                customValuesDb.Dispose();
                photosDb.Dispose();
            }

        }

        /// <summary>
        /// Order matters: unsafe ids are captured before their rows are deleted because corrected
        /// details are matched by unsafe id, and observation rows go last after the rows that refer
        /// to them.
        /// </summary>
        private void DeleteObservationAndRelatedData(int[] observationIdList, IObservationProvider observationDb,
            IUnsafeDetailsProvider unsafeDetailsDb, ICorrectedDetailsProvider correctedDetailsDb, 
            ICustomDataValueProvider customValuesDb, IPhotoProvider photosDb)
        {
            // delete photos
            photosDb.DeleteByObservationId(observationIdList);

            // Custom values are removed one observation at a time, unlike the list-based photo
            // delete.
            foreach (var observationId in observationIdList)
            {
                // delete customs
                customValuesDb.DeleteByObservationId(observationId);
            }

            // delete unsafe
            var unsafeIds = unsafeDetailsDb.SelectAll().Where(o => observationIdList.Contains(o.observationIdFK)).Select(o => o.Id).ToArray();
            // Example: observations {4,7} with unsafe rows 10 (observation 4) and 11 (observation
            // 9) give unsafeIds {10}, so only row 10 and its corrected details go.
            unsafeDetailsDb.DeleteById(unsafeIds);

            // delete corrected
            var correctedIds = correctedDetailsDb.SelectAll().Where(cd => unsafeIds.Contains(cd.unsafeDetailsIdFK)).Select(cd => cd.Id).ToArray();
            correctedDetailsDb.DeleteById(correctedIds);

            // delete observations
            observationDb.DeleteById(observationIdList);
        }


    }
}
