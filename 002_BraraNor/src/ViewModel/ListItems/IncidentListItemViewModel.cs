/*
 * Builds a read-only list row for an incident when it is constructed. The incident's type codes
 * are resolved to dictionary labels under "INCIDENT_TYPE" and joined into one text. The photo
 * provider is then asked for thumbnail paths, and these are counted to decide whether the row
 * shows attachments. Nothing is recomputed after construction, and no property raises change
 * notification.
 */
using System;
using System.Text;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.DataProvider.Abstraction;
using System.Linq;

namespace BraraNor.ViewModel.ListItems
{
    public class IncidentListItemViewModel : BaseViewModel
    {
        public IncidentListItemViewModel(Incident incident)
        {
            IncidentId = incident.Id;
            CaseNumber = incident.CaseNumber;
            // A project title is shown only when the foreign key is positive and the Project
            // object is loaded. Otherwise the text is empty.
            Project = incident.ProjectIdFK > 0 && incident.Project != null ? incident.Project.title : string.Empty;
            var typeBuilder = new StringBuilder();
            if (incident.IncidentTypeCodes != null)
            {
                var typeCodes = incident.IncidentTypeCodes;
                using (var db = ServiceLocator.Current.Get<IDataDictionaryValueProvider>(true))
                {
                    for (int ix = 0; ix < typeCodes.Count; ix++)
                    {
                        // Each code falls back to itself when the dictionary has no label. With
                        // codes A and B where only A resolves to "Fall", the result is "Fall, B".
                        var typeValue = db.SelectBy(typeCodes[ix], "INCIDENT_TYPE", null);
                        typeBuilder.Append(typeValue != null ? typeValue.Label : typeCodes[ix]);
                        // A separator is added after every code but the last, so the joined text
                        // has no trailing comma.
                        if (ix < typeCodes.Count - 1)
                            typeBuilder.Append(", ");
                    }
                }
			}
            Type = typeBuilder.ToString();
            Date = incident.IncidentDate;
            // Null when the incident has no status code.
            Status = incident.StatusCode?.Label;

            using (var db = ServiceLocator.Current.Get<IPhotoProvider>(true))
            {
                // PhotoCount is the number of thumbnail paths stored for the incident.
                // HasAttachments is fixed from it once, here.
                var pictureTakenThumbnailPaths = db.SelectThumbnailLocalPathsByEntityId(Photo.PhotoEntityType.INCIDENT, incident.Id);
                PhotoCount = pictureTakenThumbnailPaths.Length;
            }

            HasAttachments = PhotoCount > 0;
        }

        public int IncidentId { get; private set; }

        public string CaseNumber { get; private set; }

        public string Project { get; private set; }

        public string Type { get; private set; }

        public DateTime Date { get; private set; }

        public string Status { get; private set; }

        public byte[] ThumbnailBytes { get; private set; }

        public string PhotoCountMessage { get; private set; }

        public int PhotoCount { get; private set; }

        public bool HasAttachments { get; private set; }
    }
}
