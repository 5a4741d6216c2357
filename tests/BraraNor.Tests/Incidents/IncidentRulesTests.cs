/*
 * Checks the incident rules held in view models and upload models. One test covers
 * IncidentDetailsViewModel.Validate on the days-away count. The other covers the IncidentUpload
 * built from a stored incident with its lookups, custom fields and photo. The upload test fills
 * the database through providers from the service locator and keeps each key that a save returns,
 * to link the next rows.
 */
using System.Linq;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using IncidentUpload = BraraNor.ServiceModel.IncidentUpload;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using BraraNor.Tests.Core;
using BraraNor.ViewModel;
using Xunit;

namespace BraraNor.Tests.Incidents
{
    /// <summary>
    /// What the incident details refuse besides empty required fields, and what the upload of a
    /// stored incident holds.
    /// </summary>
    public class IncidentRulesTests
    {
        [Fact]
        public void Details_WithTheRequiredFields_RefuseACountThatIsNotAWholeNumber()
        {
            TestApp.Start();
            var details = new IncidentDetailsViewModel(null);
            (details.Project.Value, details.Contractor.Value, details.StatusCode.Value) = ("Harbor View Tower", "Apex Electrical", "Open");

            // With the required fields filled, the count is the only thing left that can fail.
            details.DaysAway.Value = "2.5";
            // Validate returns a message naming the field's label, because 2.5 is not a whole
            // number.
            Assert.Equal(details.DaysAway.Label + ": a whole number is expected.", details.Validate());
            details.DaysAway.Value = " 2 ";
            // Surrounding spaces are accepted, and null means the details are valid.
            Assert.Null(details.Validate());
        }

        [Fact]
        public void Upload_SendsLookupsByCode_DaysTransferredOnlyWithAJobTransfer_AndItsPhotos()
        {
            TestApp.Start();
            Xamarin.Forms.DependencyService.Register<BraraNor.Interfaces.IStorage, BraraNor.Shared.Storage>();
            int open, rain, weather, supervisor, incidentId;
            // Each Save returns the new row's key, which is kept for the rows that refer to it.
            using (var db = ServiceLocator.Current.Get<IDataDictionaryValueProvider>(true))
            {
                (open, rain) = (db.Save(new DataDictionaryValue("OPEN", 1, "Open", "INCIDENT_STATUS", null)), db.Save(new DataDictionaryValue("RAIN", 1, "Rain", "INCIDENT_WEATHER", null)));
            }
            using (var db = ServiceLocator.Current.Get<ICustomDataFieldProvider>(true))
            {
                // The weather field is a lookup into the INCIDENT_WEATHER values, while the
                // supervisor field is plain text.
                weather = db.Save(new CustomDataField(0, EntityType.Incident, "weatherConditions", CustomDataType.Lookup, "INCIDENT_WEATHER", 1, false, false, false, true, true));
                supervisor = db.Save(new CustomDataField(0, EntityType.Incident, "supervisorName", CustomDataType.Text, null, 2, false, false, false, true, true));
            }
            using (var db = ServiceLocator.Current.Get<ICompanyProvider>(true))
            using (var incidents = ServiceLocator.Current.Get<IIncidentProvider>(true))
            {
                // The contractor has server id 10, and its local key links it to the incident.
                var contractor = db.Save(new Company(10, "Apex Electrical", true, null));
                incidentId = incidents.Save(new Incident("CASE-1", 500, contractor, null, null, System.DateTime.Now, null, null, false, null, null, null, null, 4, open, null, null, null, null, null, null, true));
            }
            using (var db = ServiceLocator.Current.Get<ICustomDataValueProvider>(true))
            {
                // The weather value points at RAIN's key, and the supervisor value holds text.
                db.Save(new CustomDataValueLookup(rain, EntityType.Incident, incidentId, weather));
                db.Save(new CustomDataValueText("Dana Wu", EntityType.Incident, incidentId, supervisor));
            }
            // The photo's bytes are saved to a file first, and the photo row refers to that file
            // name.
            var kept = ServiceLocator.Current.Get<IStorageService>().SavePhotoAndGetFileName(new byte[] { 7, 8 }, "incident_");
            using (var db = ServiceLocator.Current.Get<IPhotoProvider>(true))
            {
                db.Save(new Photo(incidentId, Photo.PhotoEntityType.INCIDENT, false, null, imageFullResLocalFilename: kept));
            }

            IncidentUpload upload;
            using (var db = ServiceLocator.Current.Get<IIncidentProvider>(true))
            {
                upload = new IncidentUpload(db.SelectById(incidentId));
            }

            // The contractor goes out as its server id 10, the status as its code OPEN, and no
            // days transferred are sent.
            Assert.Equal((10, "OPEN", (int?)null), (upload.contractorID.Value, upload.statusCode, upload.numberDaysTransfer));
            // Lookup values are sent by code and text values as entered. The list is sorted
            // because the order of custom data is not asserted.
            Assert.Equal(new[] { ("supervisorName", "Dana Wu"), ("weatherConditions", "RAIN") }, upload.customData.Select(d => (d.customDataCodeName, d.value)).OrderBy(d => d));
            var photo = Assert.Single(upload.attachment);
            // The single attachment carries the saved file's bytes, base64-encoded.
            Assert.Equal(("Incident1", "1.jpg", "Bwg="), (photo.name, photo.data.Single().fileName, photo.data.Single().base64EncodedContentString));
        }
    }
}
