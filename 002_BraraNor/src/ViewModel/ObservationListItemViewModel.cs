/*
 * Builds one list row from an Observation by querying several providers in turn: the inspection
 * gives the date and inspection type code, the company gives the contractor name, the photos give
 * a thumbnail, and the unsafe details give severity and antecedents. Each provider comes from the
 * service locator and is disposed right after its reads. A row starts as a safe observation and
 * becomes unsafe only when unsafe details are found. LoadingObservation is the only property that
 * raises a change notification.
 */
using System;
using System.Linq;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using BraraNor.ViewModel.Enumerations;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// One row of the observation list: count, contractor, comments and the inspection's date, and
    /// for an unsafe one its severity and antecedents, with the first photo as a thumbnail.
    /// </summary>
    public class ObservationListItemViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field for LoadingObservation. The other properties are plain auto-properties
        /// filled once by the conversion, so changing them later does not refresh bound views.
        /// </summary>
        private bool loadingObservation;

        public int ObservationId { get; set; }
        public ObservationType ObservationType { get; set; }
        public int Count { get; set; }
        public string ContractorName { get; set; }
        public string Comments { get; set; }
        public DateTime Date { get; set; }
        public byte[] ThumbnailBytes { get; set; }
        public string SeverityLabel { get; set; }
        public string SeverityCode { get; set; }
        public string SeverityValue { get; set; }
        public string AntecedentLabel { get; set; }
        public string AntecedentValue { get; set; }

        /// <summary>
        /// True while the row's details page is being opened.
        /// </summary>
        public bool LoadingObservation
        {
            get { return loadingObservation; }
            set
            {
                loadingObservation = value;
                // Raised on every set, even when the value has not changed.
                NotifyPropertyChanged("LoadingObservation");
            }
        }

        /// <summary>
        /// Reads the row's values from the database.
        /// </summary>
        public static explicit operator ObservationListItemViewModel(Observation observation)
        {
            var locator = ServiceLocator.Current;
            // ObservationType starts as Safe, and only the unsafe-details lookup below switches
            // it.
            var item = new ObservationListItemViewModel
            {
                ObservationId = observation.Id,
                Count = observation.Count,
                Comments = observation.Comments,
                ObservationType = ObservationType.Safe
            };

            // Declared outside the using block because the unsafe labels further down need it
            // after these providers are disposed.
            string inspectionTypeCode = null;
            using (var inspectionDb = locator.Get<IInspectionProvider>(true))
            using (var inspectionTypeDb = locator.Get<IInspectionTypeProvider>(true))
            {
                var inspection = inspectionDb.SelectById(observation.InspectionIdFK);
                // A missing inspection leaves Date at DateTime.MinValue instead of failing.
                item.Date = inspection?.DateTime ?? DateTime.MinValue;
                // The type code is reached through the observation's category: category id, then
                // inspection type id, then that type's code. It stays null if the type is not
                // found.
                inspectionTypeCode = inspectionTypeDb.SelectById(inspectionTypeDb.SelectInspectionTypeIdByCategoryId(observation.CategoryIdFK))?.code;
            }
            using (var companyDb = locator.Get<ICompanyProvider>(true))
            {
                item.ContractorName = companyDb.SelectById(observation.CompanyIdFK)?.Name;
            }
            using (var photoDb = locator.Get<IPhotoProvider>(true))
            {
                // Photos marked corrected are skipped, and the first remaining photo in the
                // provider's order is used.
                var photo = photoDb.SelectByObservationId(observation.Id).FirstOrDefault(p => !p.corrected);
                // Takes the first non-null path in this order: thumbnail, reduced resolution, full
                // resolution. For example, a photo with only a full-resolution path uses that
                // path. The result is null when there is no photo or the photo has no paths.
                var path = photo?.imageThumbnailLocalPath ?? photo?.imageReducedResLocalPath ?? photo?.imageFullResLocalPath;
                // When there is no path, no file is read and ThumbnailBytes stays null.
                item.ThumbnailBytes = path != null ? locator.Get<IStorageService>().GetFromPhotoFolder(path) : null;
            }

            using (var unsafeDb = locator.Get<IUnsafeDetailsProvider>(true))
            {
                var unsafeId = unsafeDb.SelectUnsafeDetailsIdByObservationId(observation.Id);
                // With no unsafe-details id, or an id that has no row, the row stays Safe and the
                // severity and antecedent properties stay null.
                var details = unsafeId.HasValue ? unsafeDb.SelectById(unsafeId.Value) : null;
                if (details != null)
                {
                    item.ObservationType = ObservationType.Unsafe;
                    using (var ddValueDb = locator.Get<IDataDictionaryValueProvider>(true))
                    {
                        var severity = ddValueDb.SelectById(details.severity_DataDictionaryValueIdFK);
                        item.SeverityCode = severity?.Code;
                        item.SeverityValue = severity?.Label;
                        // A null AntecedentIds gives an empty string, and ids whose value is not
                        // found are dropped. For example, ids 4, 7 and 9 with 7 missing give the
                        // labels of 4 and 9 joined by ", ".
                        item.AntecedentValue = string.Join(", ", (details.AntecedentIds ?? new int[0])
                            .Select(id => ddValueDb.SelectById(id)?.Label).Where(l => l != null));
                    }
                    // Passes the code found above, which is null when the inspection type lookup
                    // failed.
                    item.SeverityLabel = LabelService.Instance.LabelSeverity(inspectionTypeCode);
                    item.AntecedentLabel = LabelService.Instance.LabelAntecedent(inspectionTypeCode);
                }
            }
            return item;
        }
    }
}
