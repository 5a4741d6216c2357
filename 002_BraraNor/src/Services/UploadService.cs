/*
 * Builds upload bodies from local providers, posts them through the inherited Fetch after
 * PrepareJson, and writes the server's answer back to local rows so a later sync skips them. Most
 * methods open their own providers with Get(..., true) and dispose them with using.
 * UploadObservationData instead takes its providers from the caller. The inspection path has a
 * fixed order: UploadInspectionData stores the server id, UploadObservationData sends that id as
 * inspectionID, and InspectionActivate then activates by it. UploadAllNewContacts reads company
 * server ids stored by UploadAllNewContractors and falls back to the company uuid when none is
 * stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Events;
using BraraNor.Model;
using BraraNor.ServiceModel;
using BraraNor.Services.Abstraction;
using BraraNor.Services.Abstraction.WebServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace BraraNor.Services
{
    /// <summary>
    /// Sends what was made on the device to the zone server, bodies built with PrepareJson, and marks
    /// what was sent (server ids, reconciled flags) or removes it. Error codes in a reply are thrown
    /// as WebServiceAuthException or SyncException.
    /// </summary>
    public class UploadService : BaseService
    {
        /// <summary>
        /// Form submissions go through SendDataAndGetJsonResponse with this path rather than
        /// through a typed web service.
        /// </summary>
        internal const string SubmitFormsServiceUrl = "/service/json/CollectService/submitForms";

        /// <summary>
        /// UploadService is not IDisposable, so all callers share one locator-held instance.
        /// </summary>
        public static UploadService Instance => ServiceLocator.Current.Get<UploadService>();

        /// <summary>
        /// Returns the incident's server id.
        /// </summary>
        public async Task<int?> UploadIncident(Incident incident, IIncidentProvider incidentDb)
        {
            var response = await Send<IIncidentWebService, IncidentUploadResponse>(new IncidentUpload(incident));
            // The reply's id is passed through as is, so a reply without one yields null.
            return response.id;
        }

        public async Task UploadAllNewContractors()
        {
            // Being IDisposable, the provider is never the locator's shared instance; this block
            // owns it and disposes it.
            using (var companyDb = ServiceLocator.Current.Get<ICompanyProvider>(true))
            {
                var companies = companyDb.SelectUnreconciledCompanies();
                // One request carries every unreconciled company, and the reply pairs each uuid
                // sent with the server id it was given.
                var response = await Send<IInspectionUnreconciledWebService, ReconcileResponse>(companies.Select(c => new UnreconciledItem(c)).ToArray());

                foreach (var company in companies)
                {
                    // ServerIdOf looks up this company's uuid: with results [{uuid "a", id 7}],
                    // the company with uuid "a" gets ServerId 7.
                    company.ServerId = response.ServerIdOf(company.UnreconciledUuid);
                    company.IsReconciled = true;
                    companyDb.Save(company);
                }
            }
        }

        /// <summary>
        /// Each new contact names its company: by server id, or by uuid when the company was made on
        /// the device too.
        /// </summary>
        public async Task UploadAllNewContacts()
        {
            using (var companyDb = ServiceLocator.Current.Get<ICompanyProvider>(true))
            using (var contactDb = ServiceLocator.Current.Get<IContactProvider>(true))
            {
                var contacts = contactDb.SelectUnreconciledContacts();
                var items = contacts.Select(contact =>
                {
                    // Converted to a JObject first so a company reference can be added as an extra
                    // property.
                    var item = JObject.FromObject(new UnreconciledItem(contact));
                    var company = companyDb.SelectById(contact.CompanyIdFK);
                    // A company with server id 12 gives companyID 12. A company without a server
                    // id gives companyUuid. No company row gives neither field.
                    if (company?.ServerId != null)
                    {
                        item["companyID"] = company.ServerId;
                    }
                    else if (company != null)
                    {
                        item["companyUuid"] = company.UnreconciledUuid;
                    }
                    return item;
                }).ToArray();
                var response = await Send<IInspectionUnreconciledWebService, ReconcileResponse>(items);

                foreach (var contact in contacts)
                {
                    contact.ServerId = response.ServerIdOf(contact.UnreconciledUuid);
                    contact.IsReconciled = true;
                    contactDb.Save(contact);
                }
            }
        }

        /// <summary>
        /// Creates the inspection, inactive, on the server and stores its server id, so a rerun does
        /// not post it again. Returns the server id.
        /// </summary>
        public async Task<int> UploadInspectionData(Inspection inspection, IInspectionProvider inspectionDb)
        {
            var body = new InspectionData
            {
                projectID = inspection.ProjectIdFK,
                projectSegmentID = inspection.ProjectSegmentIdFK,
                inspectionDate = inspection.DateTime,
                comments = inspection.Comments,
                emailReport = inspection.EmailReport,
                additionalEmailRecipients = inspection.AdditionalEmailRecipients,
                reviewedWith = inspection.ReviewedWith,
                latitude = inspection.Latitude,
                longitude = inspection.Longitude,
                inspectors = new List<Inspector>()
            };

            using (var contactDb = ServiceLocator.Current.Get<IContactProvider>(true))
            using (var ddValueDb = ServiceLocator.Current.Get<IDataDictionaryValueProvider>(true))
            using (var customFieldDb = ServiceLocator.Current.Get<ICustomDataFieldProvider>(true))
            using (var customValueDb = ServiceLocator.Current.Get<ICustomDataValueProvider>(true))
            {
                // The PRIMARY entry is added only when the contact exists and already has a server
                // id.
                var primary = contactDb.SelectById(inspection.InspectorContactId)?.ServerId;
                if (primary.HasValue)
                {
                    body.inspectors.Add(new Inspector(primary.Value, "PRIMARY"));
                }
                // A null id list counts as empty. Contacts that are not found, or have no server
                // id, are skipped rather than sent without an id.
                foreach (var contact in contactDb.SelectById(inspection.SecondaryInspectorContactIds ?? new int[0]).Where(c => c?.ServerId != null))
                {
                    body.inspectors.Add(new Inspector(contact.ServerId.Value, "SECONDARY"));
                }

                // The three factories let the shared CustomData routine build the
                // inspection-specific item types; observations pass their own.
                body.customData = CustomData<InspectionCustomData>(EntityType.Inspection, inspection.Id, ddValueDb, customFieldDb, customValueDb,
                    (text, code) => new InspectionCustomText(text, code), (number, code) => new InspectionCustomNumber(number, code), (date, code) => new InspectionCustomDate(date, code));
            }

            // If Send throws, the lines below do not run and the inspection stays without a stored
            // server id.
            var response = await Send<IInspectionAsInactiveWebService, InspectionUploadResponse>(body);

            // Value throws InvalidOperationException when the reply has no id, before anything is
            // saved.
            inspection.ServerId = response.id.Value;
            inspection.Reconciled = true;
            inspectionDb.Save(inspection);
            return inspection.ServerId;
        }

        /// <summary>
        /// Adds one observation, with its unsafe details, correction, photos and custom values, to its
        /// inspection on the server and marks it reconciled.
        /// </summary>
        public async Task UploadObservationData(Observation observation, IInspectionProvider inspectionDb, IObservationProvider observationDb,
            IPhotoProvider photoDb, IUnsafeDetailsProvider unsafeDb, ICorrectedDetailsProvider correctedDb, IInspectionTypeProvider inspectionTypeDb,
            ICategoryProvider categoryDb, ICompanyProvider companyDb, IContactProvider contactDb, IDataDictionaryValueProvider ddValueDb,
            ICustomDataFieldProvider customFieldDb, ICustomDataValueProvider customValueDb)
        {
            var inspection = inspectionDb.SelectById(observation.InspectionIdFK);
            // Local helpers: a data dictionary value id becomes its code, and a local contact id
            // becomes its server id. A null id or a missing row gives null.
            string Code(int? ddValueId) => ddValueId.HasValue ? ddValueDb.SelectById(ddValueId.Value)?.Code : null;
            int? ContactServerId(int? contactId) => contactId.HasValue ? contactDb.SelectById(contactId.Value)?.ServerId : null;

            // safe starts true and is set to false only when unsafe details exist below.
            // inspectionID is the server id stored by UploadInspectionData, which must therefore
            // have run first.
            var data = new ObservationData
            {
                inspectionID = inspection.ServerId,
                categoryID = observation.CategoryIdFK,
                safe = true,
                count = observation.Count,
                comments = observation.Comments,
                projectSegmentID = inspection.ProjectSegmentIdFK,
                companies = new List<ObservationCompany>(),
                customData = CustomData<ObservationCustomData>(EntityType.Observation, observation.Id, ddValueDb, customFieldDb, customValueDb,
                    (text, code) => new ObservationCustomText(text, code), (number, code) => new ObservationCustomNumber(number, code), (date, code) => new ObservationCustomDate(date, code))
            };

            // The company and the contact share the companies list, told apart by their role
            // strings.
            var companyServerId = companyDb.SelectById(observation.CompanyIdFK)?.ServerId;
            if (companyServerId.HasValue)
            {
                data.companies.Add(new ObservationCompany(companyServerId.Value, "CONTRACTOR"));
            }
            var contactServerId = ContactServerId(observation.ContactIdFK);
            if (contactServerId.HasValue)
            {
                data.companies.Add(new ObservationCompany(contactServerId.Value, "CONTACT"));
            }

            var unsafeDetailsId = unsafeDb.SelectUnsafeDetailsIdByObservationId(observation.Id);
            if (unsafeDetailsId.HasValue)
            {
                var details = unsafeDb.SelectById(unsafeDetailsId.Value);
                data.safe = false;
                data.severityCode = Code(details.severity_DataDictionaryValueIdFK);
                // Antecedent ids without a code are dropped: for ids [3, 9] where only 3 has a
                // row, one code is sent.
                data.antecedentCodes = (details.AntecedentIds ?? new int[0]).Select(id => Code(id)).Where(c => c != null).ToArray();
                data.actionRequiredCode = Code(details.actionRequired_DataDictionaryValueIdFK);
                data.assignedToCode = Code(details.assignedTo_DataDictionaryValueIdFK);
                data.assignedToContactID = ContactServerId(details.assignedToContactId);
                // The ticks string tells whether a due date was entered; without it the date goes
                // out as null, whatever dueDate holds.
                data.dueDate = details.DueDateTicksString == null ? (DateTime?)null : details.dueDate;
                data.recommendationComments = details.recommendationComments;

                // Correction details hang off the unsafe details, so a safe observation never has
                // corrected set.
                var correctedId = correctedDb.SelectCorrectedDetailsIdByUnsafeDetailsId(details.Id);
                if (correctedId.HasValue)
                {
                    var corrected = correctedDb.SelectById(correctedId.Value);
                    data.corrected = true;
                    data.correctedByCode = Code(corrected.correctedBy_DataDictionaryValueIdFK);
                    data.actionTakenCode = Code(corrected.actionTaken_DataDictionaryValueIdFK);
                    data.correctedByContactID = ContactServerId(corrected.correctedByContactId);
                    data.actionCompleteDate = corrected.ActionCompletedDateTicksString == null ? (DateTime?)null : corrected.actionCompletedDate;
                }
            }

            // Photos are split on their corrected flag. Each list is null when none of its photos
            // has a readable file.
            var photos = photoDb.SelectByObservationId(observation.Id).ToList();
            data.attachments = ToAttachments(photos.Where(p => !p.corrected));
            data.correctedImages = ToAttachments(photos.Where(p => p.corrected));

            // The single observation is wrapped in a one-element array.
            await Send<IInspectionObservationUploadWebService, BaseWebServiceResponse>(new ObservationInsertRequest { observation = new[] { data } });

            // Marked reconciled only after the post returned, so a failure leaves the observation
            // to be sent on the next run.
            observation.Reconciled = true;
            observationDb.Save(observation);
        }

        /// <summary>
        /// Activates the uploaded inspection once its observations are in.
        /// </summary>
        public async Task InspectionActivate(Inspection inspection)
        {
            // The body carries only the server id stored by UploadInspectionData.
            await Send<IInspectionActivateWebService, BaseWebServiceResponse>(new { id = inspection.ServerId });

            // The local flag is set only after the server accepted the activation. The provider
            // opened here is separate from any the caller holds.
            inspection.Activated = true;
            using (var inspectionDb = ServiceLocator.Current.Get<IInspectionProvider>(true))
            {
                inspectionDb.Save(inspection);
            }
        }

        /// <summary>
        /// Asks for the report to be e-mailed when the inspection wants one or names extra
        /// recipients; a refusal (e.g. a bad address) is a SyncException.
        /// </summary>
        public async Task SendInspectionReport(Inspection inspection)
        {
            var recipients = inspection.AdditionalEmailRecipients ?? new string[0];
            // Nothing is sent when no report is wanted and no extra recipient is named.
            // EmailReport false with one recipient still sends to that recipient.
            if (!inspection.EmailReport && recipients.Length == 0)
            {
                return;
            }

            var request = new InspectionReportSendRequest { id = inspection.ServerId, emailAddress = recipients, entityType = "INSPECTION" };
            await Send<ISendInspectionReportWebService, BaseWebServiceResponse>(request);
        }

        /// <summary>
        /// Sends the open issues changed on the device; a corrected one is no longer open and is
        /// removed, the others keep their history and lose the changed mark.
        /// </summary>
        public async Task UploadIssues()
        {
            using (var issueDb = ServiceLocator.Current.Get<IIssueProvider>(true))
            using (var commentDb = ServiceLocator.Current.Get<IIssueCommentProvider>(true))
            using (var photoDb = ServiceLocator.Current.Get<IPhotoProvider>(true))
            {
                // ToList fixes the set before sending, so the rows updated below are exactly the
                // ones that were posted.
                var issues = issueDb.SelectModifiedIssues().ToList();
                if (issues.Count == 0)
                {
                    return;
                }

                // All modified issues go in one call, and nothing local changes unless it
                // succeeds.
                await Send<IInspectionIssuesCorrectWebService, BaseWebServiceResponse>(issues.Select(i => new OpenIssueUpdate(i)).ToArray());

                foreach (var issue in issues)
                {
                    if (issue.IsCorrected)
                    {
                        issueDb.DeleteById(issue.Id);
                        // Comment ids are read before deletion, and the delete takes them as one
                        // array.
                        commentDb.DeleteById(commentDb.SelectCommentsByIssueId(issue.Id).Select(c => c.Id).ToArray());
                        photoDb.DeleteByOpenIssueId(issue.Id);
                    }
                    else
                    {
                        // Clearing IsModified keeps the issue out of the next
                        // SelectModifiedIssues, and the comments just sent are dropped from
                        // NewComments.
                        issue.IsModified = false;
                        issue.NewComments = null;
                        issueDb.Save(issue);
                    }
                }
            }
            // Not raised when there was nothing to send, because the early return skips it.
            Device.BeginInvokeOnMainThread(() => DispatcherService.Instance.OnIssueUploadCompleted(this, EventArgs.Empty));
        }

        public async Task SendJhaForms(IServiceLocator serviceLocator)
        {
            await SendForms(serviceLocator, "jhaform");
            // Raised after SendForms returns, including when the folder was empty. An exception
            // from SendForms skips it.
            Device.BeginInvokeOnMainThread(() => DispatcherService.Instance.InvokeJhaCollectionChanged(this, new EventArgs()));
        }

        public async Task SendPttForms(IServiceLocator serviceLocator)
        {
            await SendForms(serviceLocator, "pttform");
            Device.BeginInvokeOnMainThread(() => DispatcherService.Instance.InvokePttCollectionChanged(this, new EventArgs()));
        }

        /// <summary>
        /// Sends the assignee's progress. With throwOnError false a failure is only logged and the
        /// change stays marked for the next sync.
        /// </summary>
        public async Task UpdateActionItemAssigneeProgress(Model.ActionItemAssignee assignee, bool throwOnError)
        {
            var request = new ActionItemProgressUpdateRequest
            {
                actionItemID = assignee.ActionItemId,
                assignee = new[] { new ServiceModel.ActionItemAssignee { contactID = assignee.ContactID, progress = assignee.Progress } }
            };

            try
            {
                await Send<IActionItemProgressWebService, BaseWebServiceResponse>(request);
            }
            catch (Exception ex) when (!throwOnError)
            {
                await Log("Action item progress not sent: " + ex.Message);
                return;
            }

            // Cleared only after a successful send, so a logged failure leaves the assignee marked
            // changed.
            assignee.Changed = false;
            using (var assigneeDb = ServiceLocator.Current.Get<IActionItemAssigneeProvider>(true))
            {
                assigneeDb.Save(assignee);
            }
        }

        /// <summary>
        /// Opens a support ("SUPPORT") or feedback ("FEEDBACK") ticket and returns its id.
        /// </summary>
        public async Task<long> CreateJiraTicket(string from, string subject, string body, string contactInfo, string issueType)
        {
            // With no one signed in, the account fields become null and the zone id becomes 0.
            var account = LoginService.Instance.CurrentAccount;
            var request = new SupportRequest
            {
                issueType = issueType,
                name = from,
                username = account?.Username,
                contactID = account?.ContactId?.ToString(),
                contactInfo = contactInfo,
                zoneID = account?.ZoneId ?? 0,
                platform = Device.RuntimePlatform,
                sntVersion = DependencyService.Get<Utility.IAppInfo>()?.getAppVersion(),
                summary = subject,
                description = body
            };

            var response = await Send<ISupportIssueCreateWebService, SupportResponse>(request);
            return response.result.id;
        }

        public async Task AddJiraAttachment(long ticketId, Dictionary<string, byte[]> files)
        {
            var request = new SupportAttachmentRequest
            {
                id = ticketId,
                attachments = files.Select(f => new Attachment(f.Key, Convert.ToBase64String(f.Value))).ToList()
            };
            await Send<ISupportIssueAttachmentWebService, BaseWebServiceResponse>(request);
        }

        /// <summary>
        /// Sends every completed form of the folder in one call and deletes the files once the server
        /// has them.
        /// </summary>
        private async Task SendForms(IServiceLocator serviceLocator, string folder)
        {
            // false asks for the shared instance; StorageService is not IDisposable, so the
            // locator caches it.
            var storage = serviceLocator.Get<IStorageService>(false);
            var files = storage.GetFilesFromDirectory(folder);
            if (files == null || files.Length == 0)
            {
                return;
            }

            // Each file is parsed as JSON and the forms are combined into one array, so two saved
            // forms give a two-element array in a single request. A file that is not valid JSON
            // throws before anything is sent.
            var forms = new JArray(files.Select(f => JToken.Parse(File.ReadAllText(f.FullName))));
            var json = await SendDataAndGetJsonResponse(SubmitFormsServiceUrl, forms.ToString(Formatting.None), false, true, "v1_1", METHOD_POST);
            // Validate runs before any file is touched, so a rejected batch stays on disk to be
            // sent again.
            JsonConvert.DeserializeObject<BaseWebServiceResponse>(json).Validate();

            // Deletes exactly the files read above, so a form saved while the request was in
            // flight is kept for the next send.
            foreach (var file in files)
            {
                storage.DeleteFile(folder, file.Name);
            }
        }

        /// <summary>
        /// The entity's custom values as the server's items: a lookup sends its value's code, a date
        /// without a value is left out.
        /// </summary>
        private static List<T> CustomData<T>(EntityType entityType, int entityId, IDataDictionaryValueProvider ddValueDb, ICustomDataFieldProvider customFieldDb,
            ICustomDataValueProvider customValueDb, Func<string, string, T> text, Func<float, string, T> number, Func<DateTime, string, T> date)
        {
            var items = new List<T>();
            foreach (var value in customValueDb.SelectByEntityTypeAndEntityId(entityType, entityId))
            {
                // Each value is sent under the code of its custom data field.
                var code = customFieldDb.SelectById(value.customDataFieldIdFK).code;
                // The factory is chosen by value type. A lookup is sent as text holding the chosen
                // dictionary value's code, and any other type adds nothing.
                switch (value)
                {
                    case CustomDataValueText textValue:
                        items.Add(text(textValue.value, code));
                        break;
                    case CustomDataValueLookup lookup:
                        items.Add(text(ddValueDb.SelectById(lookup.dataDictionaryValueId)?.Code, code));
                        break;
                    case CustomDataValueNumeric numberValue:
                        items.Add(number(numberValue.value, code));
                        break;
                    case CustomDataValueDate dateValue when dateValue.Value.HasValue:
                        items.Add(date(dateValue.Value.Value, code));
                        break;
                }
            }
            return items;
        }

        private List<Attachment> ToAttachments(IEnumerable<Photo> photos)
        {
            // Only the full-resolution file is sent, named by its local path. Photos whose bytes
            // cannot be read are left out.
            var storage = ServiceLocator.Current.Get<IStorageService>(false);
            var attachments = photos
                .Select(p => new { p.imageFullResLocalPath, bytes = storage.GetFromPhotoFolder(p.imageFullResLocalPath) })
                .Where(p => p.bytes != null)
                .Select(p => new Attachment(p.imageFullResLocalPath, Convert.ToBase64String(p.bytes)))
                .ToList();
            // Null rather than an empty list when no photo yielded bytes.
            return attachments.Count > 0 ? attachments : null;
        }

        private Task<TResponse> Send<TService, TResponse>(object body)
            where TService : IWebService
            where TResponse : BaseWebServiceResponse
        {
            // Every typed upload runs without a cancellation token.
            return Fetch<TService, TResponse>(System.Threading.CancellationToken.None, PrepareJson(body));
        }

        /// <summary>
        /// The reconcile reply: the server id given to each uuid sent.
        /// </summary>
        private class ReconcileResponse : BaseWebServiceResponse
        {
            public ReconcileResult[] results { get; set; }

            /// <summary>
            /// The first match wins for a repeated uuid. A missing results array or an unknown uuid
            /// gives null.
            /// </summary>
            public int? ServerIdOf(string uuid) => results?.FirstOrDefault(r => r.uuid == uuid)?.id;
        }

        private class ReconcileResult
        {
            public string uuid { get; set; }
            public int id { get; set; }
        }
    }
}
