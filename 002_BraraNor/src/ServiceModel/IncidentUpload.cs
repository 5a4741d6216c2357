/*
 * Builds the upload body for an incident from the local model. The second constructor copies the
 * scalar fields and reduces optional lookups to their codes. It resolves custom data values to
 * field codes through providers obtained from ServiceLocator, and it reads photo files into Base64
 * image attachments. The providers are disposed when their using blocks end, so the loops that
 * query them must stay inside those blocks. The parameterless constructor leaves every field
 * unset.
 */
using System;
using System.Collections.Generic;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Services;
using BraraNor.Services.Abstraction;

namespace BraraNor.ServiceModel
{
    public class IncidentUpload
    {
        public IncidentUpload()
        {
            // NOTE: For Deserialization
        }

        /// <summary>
        /// incident.Contractor and incident.StatusCode are dereferenced without checks, so both
        /// must be non-null; the other lookup objects are optional.
        /// </summary>
        public IncidentUpload(BraraNor.Model.Incident incident)
        {
            caseNumber = incident.CaseNumber;
            projectID = incident.ProjectIdFK;
            contractorID = incident.Contractor.ServerId;

            // Without a contact, contactID stays null.
            if (incident.Contact != null)
            {
                contactID = incident.Contact.ServerId;
            }

            incidentDate = incident.IncidentDate;
            statusCode = incident.StatusCode.Code;
            incidentTypeCode = incident.IncidentTypeCodes;
            contactJobTitle = incident.ContactJobTitle;
            description = incident.Description;

            // Each optional lookup is copied only as its code; a missing lookup leaves the
            // matching string null.
            if (incident.InsuranceTypeCode != null)
            {
                insuranceTypeCode = incident.InsuranceTypeCode.Code;
            }

            if (incident.InjuryCauseCode != null)
            {
                injuryCauseCode = incident.InjuryCauseCode.Code;
            }

            if (incident.MostSeriousOutcome != null)
            {
                mostSeriousOutcome = incident.MostSeriousOutcome.Code;
            }

            injuryTypeCode = incident.InjuryTypeCodes;

            if (incident.OSHAType != null)
            {
                oshaInjuryTypeCode = incident.OSHAType.Code;
            }

            bodyPartAffectedCode = incident.BodyPartAffectedCodes;
            injuryDescription = incident.InjuryDescription;
            incidentLocation = incident.IncidentLocation;
            lostTimeInHours = incident.LostTimeInHours;
            jobTransfer = incident.JobTransfer;

            // numberDaysTransfer is filled only when jobTransfer is true; otherwise it stays null,
            // even if the incident holds a value.
            if (jobTransfer)
            {
                numberDaysTransfer = incident.NumberDaysTransfer;
            }

            numberDaysAway = incident.NumberDaysAway;

            // Custom values are keyed by the custom field's code rather than its local ID.
            List<IncidentCustomData> customDataList = new List<IncidentCustomData>();
            using (ICustomDataFieldProvider customDataProvider = ServiceLocator.Current.Get<ICustomDataFieldProvider>(true))
            {
                using (IDataDictionaryValueProvider dataDictionaryValueProvider = ServiceLocator.Current.Get<IDataDictionaryValueProvider>(true))
                {
                    // Values that are neither text nor lookup values are ignored.
                    foreach (var item in incident.CustomDataValues)
                    {
                        // Text values are sent as entered, under the code of their field.
                        if (item is BraraNor.Model.CustomDataValueText)
                        {
                            var customDataValue = (BraraNor.Model.CustomDataValueText)item;
                            var customDataField = customDataProvider.SelectById(customDataValue.customDataFieldIdFK);
                            customDataList.Add(new IncidentCustomData(customDataField.code, customDataValue.value));
                        }
                        else if (item is BraraNor.Model.CustomDataValueLookup)
                        {
                            // Lookup values store a dictionary value ID, which is converted here
                            // to that dictionary entry's code.
                            var customDataValue = (BraraNor.Model.CustomDataValueLookup)item;
                            var dataDictionaryValue = dataDictionaryValueProvider.SelectById(customDataValue.dataDictionaryValueId);
                            // A lookup whose dictionary entry cannot be found is skipped and not
                            // sent.
                            if (dataDictionaryValue != null)
                            {
                                var customDataField = customDataProvider.SelectById(customDataValue.customDataFieldIdFK);
                                customDataList.Add(new IncidentCustomData(customDataField.code, dataDictionaryValue.Code));
                            }
                        }
                    }
                }
            }
            // An empty list becomes null, so an incident with no usable custom values gets null
            // instead of an empty array.
            customData = (customDataList.Count > 0) ? customDataList.ToArray() : null;

            // Attachments are built only when the incident lists photo IDs; otherwise attachment
            // stays null.
            if (incident.PhotoIdsFK != null && incident.PhotoIdsFK.Length > 0)
            {
                var attachments = new List<V2.Attachment>();

                using (IPhotoProvider photoProvider = ServiceLocator.Current.Get<IPhotoProvider>(true))
                {
                    // Photos(photoProvider) is called on each loop test and again for each item.
                    // Photo i becomes file "{i+1}.jpg" inside attachment "Incident{i+1}", so the
                    // third photo is 3.jpg in Incident3.
                    for (var i = 0; i < incident.Photos(photoProvider).Count; i++)
                    {
                        // Reads the full-resolution image from the photo folder; when this returns
                        // null the photo is skipped, which leaves a gap in the numbering, such as
                        // Incident1 followed by Incident3.
                        var data = ServiceLocator.Current.Get<IStorageService>(false).GetFromPhotoFolder(incident.Photos(photoProvider)[i].imageFullResLocalPath);
                        if (data != null)
                        {
                            var attachmentData = new List<V2.AttachmentData>();
                            // Each attachment wraps a single Base64 entry and is typed as IMAGE,
                            // with an empty second argument.
                            attachmentData.Add(new V2.AttachmentData($"{i + 1}.jpg", Convert.ToBase64String(data)));
                            var attachment = new V2.Attachment($"Incident{i + 1}", "", attachmentData, "IMAGE");
                            attachments.Add(attachment);
                        }
                    }
                }

                // Assigned after the loop, so when every photo is skipped the list is still
                // assigned, just empty.
                this.attachment = attachments;
            }
        }

        public string caseNumber { get; set; }
        public int projectID { get; set; }
        /// <summary>
        /// Nullable IDs and counts let unset values stay null instead of defaulting to zero.
        /// </summary>
        public int? contractorID { get; set; }
        public int? contactID { get; set; }
        public DateTime incidentDate { get; set; }
        public string statusCode { get; set; }
        public List<string> incidentTypeCode { get; set; }
        public string contactJobTitle { get; set; }
        public string description { get; set; }
        public string insuranceTypeCode { get; set; }
        public string injuryCauseCode { get; set; }
        public string mostSeriousOutcome { get; set; }
        public List<string> injuryTypeCode { get; set; }
        public List<string> bodyPartAffectedCode { get; set; }
        public string injuryDescription { get; set; }
        public string incidentLocation { get; set; }
        public bool jobTransfer { get; set; }
        public int? lostTimeInHours { get; set; }
        public int? numberDaysAway { get; set; }
        public int? numberDaysTransfer { get; set; }
        public string oshaInjuryTypeCode { get; set; }

        /// <summary>
        /// Uses the V2 attachment type, not the Attachment class in this namespace.
        /// </summary>
        public List<V2.Attachment> attachment { get; set; }

        public IncidentCustomData[] customData { get; set; }
    }
}
