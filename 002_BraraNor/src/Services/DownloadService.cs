/*
 * Each public method fetches one server reply, then rewrites the matching local tables through
 * providers taken from the service locator and disposed by using blocks. Rows that other data
 * points at (data dictionary values, custom fields, companies and contacts) get their old ids back
 * through a natural-key map, and only the rows the reply no longer contains are deleted. The other
 * kinds are wiped and refilled. Null arrays in a reply are treated as empty. GetOpenIssuesAsync
 * turns codes into text from the values and fields stored by PullZoneSettingsAsync, ChecklistSync
 * and IncidentDataAsync, so those should run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Events;
using BraraNor.Model;
using BraraNor.ServiceModel;
using BraraNor.Services.Abstraction;
using BraraNor.Services.Abstraction.WebServices;
using BraraNor.Services.WebServices;
using BraraNor.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace BraraNor.Services
{
    /// <summary>
    /// Pulls reference and work data from the zone server and stores it: each download replaces what
    /// the device holds of that kind. A reply with a bad token throws WebServiceAuthException, other
    /// error codes SyncException, an unreachable server ConnectionException.
    /// </summary>
    public class DownloadService : BaseService, IDownloadService
    {
        /// <summary>
        /// Resolved from the locator on every access. Nothing is cached in this class.
        /// </summary>
        public static IDownloadService Instance => ServiceLocator.Current.Get<IDownloadService>();

        public async Task PullZoneSettingsAsync(CancellationToken cancelToken)
        {
            MessageService.Instance.UpdateSyncStatus("Downloading zone settings");
            var response = await Fetch<IMyZoneSettingsWebService, GetAllConfigResponse>(cancelToken);

            // Values keep their ids (observations point at them); values the server dropped go.
            using (var db = ServiceLocator.Current.Get<IDataDictionaryValueProvider>(true))
            {
                // Key example: category "A", inspection type "B", code "C" gives "A|B|C". A value
                // re-sent with the same three parts is saved over its old id. A null inspection
                // type becomes an empty middle part, "A||C".
                var ids = KeepIds(db.SelectAll(), v => $"{v.CategoryCode}|{v.InspectionTypeCode}|{v.Code}", v => v.Id);
                var kept = new HashSet<int>();
                foreach (var category in response.dataDictionary ?? new DataDictionaryCategory[0])
                {
                    foreach (var value in category.values ?? new ServiceModel.DataDictionaryValue[0])
                    {
                        // The id that Save returns is collected, so the sweep below can tell
                        // re-saved rows from stale ones.
                        kept.Add(db.Save(new Model.DataDictionaryValue(IdFor(ids, $"{category.code}|{category.inspectionType}|{value.code}"),
                            value.code, value.displayOrder ?? 0, value.label, category.code, category.inspectionType)));
                    }
                }
                // Runs after all saves. If the reply has no categories, every stored value is
                // deleted.
                db.DeleteById(ids.Values.Where(id => !kept.Contains(id)).ToArray());
            }

            using (var db = ServiceLocator.Current.Get<ILabelProvider>(true))
            {
                // Labels are wiped outright, since nothing keeps their ids.
                db.DeleteById(db.SelectAll().Select(l => l.Id).ToArray());
                foreach (var label in response.handheldLabels ?? new ServiceModel.Label[0])
                {
                    db.Save(new Model.Label { Code = label.code, Value = label.label, InspectionTypeCode = label.inspectionTypeCode });
                }
            }
            // Must follow the label saves. LabelService caches final texts until ClearCache, so
            // without this call it would keep serving text from the old labels.
            LabelService.Instance.ClearCache();

            // Settings are applied after both stores are written and closed.
            await ZoneSettings.Instance.LoadFromWebResponse(response.handheldSettings ?? new Setting[0]);
        }

        public async Task DownloadHandheldSettingsAsync(CancellationToken cancelToken)
        {
            // Reads the same reply type as PullZoneSettingsAsync but applies only the handheld
            // settings. It posts no sync status and leaves values and labels untouched.
            var response = await Fetch<IHandheldSettingsWebService, GetAllConfigResponse>(cancelToken);
            await ZoneSettings.Instance.LoadFromWebResponse(response.handheldSettings ?? new Setting[0]);
        }

        public async Task DownloadInspectionDashboardInfoAsync(CancellationToken cancelToken)
        {
            MessageService.Instance.UpdateSyncStatus("Downloading dashboard");
            var response = await Fetch<IInspectionDashboardWebService, InspectionDashboardResponse>(cancelToken);

            using (var db = ServiceLocator.Current.Get<IInspectionDashboardProviderV2>(true))
            {
                // The dashboard counts are replaced wholesale, one row per inspector count.
                db.DeleteById(db.SelectAll().Select(d => d.Id).ToArray());
                foreach (var count in response.inspectorCount ?? new InspectionDashboardCount[0])
                {
                    db.Save(new InspectionDashboardV2(count));
                }
            }
        }

        /// <summary>
        /// Stores the checklist tree: inspection types (any depth), their categories and
        /// subcategories, and the custom fields of inspections and observations per type. The date a
        /// category was last used on this device is kept.
        /// </summary>
        public async Task ChecklistSync(CancellationToken cancelToken)
        {
            MessageService.Instance.UpdateSyncStatus("Downloading checklists");
            var response = await Fetch<IChecklistWebService, GetInspectionTypesResponse>(cancelToken);

            using (var typeDb = ServiceLocator.Current.Get<IInspectionTypeProvider>(true))
            using (var categoryDb = ServiceLocator.Current.Get<ICategoryProvider>(true))
            using (var fieldDb = ServiceLocator.Current.Get<ICustomDataFieldProvider>(true))
            {
                // LastObservedLocally exists only on the device. It is saved by category id before
                // the categories are deleted, then restored in SaveCategories for any category
                // whose id comes back.
                var lastObserved = categoryDb.SelectAll().Where(c => c.LastObservedLocally.HasValue).ToDictionary(c => c.Id, c => c.LastObservedLocally);
                // Types and categories are stored under the server's ids, so they can be wiped and
                // refilled.
                typeDb.DeleteById(typeDb.SelectAllId().ToArray());
                categoryDb.DeleteById(categoryDb.SelectAllId().ToArray());
                // Incident fields are left out here because IncidentDataAsync keeps them under its
                // own key. The two methods therefore never delete each other's fields.
                var fieldIds = KeepIds(fieldDb.SelectAll().Where(f => f.entityType != EntityType.Incident), f => $"{f.inspectionTypeIdFK}|{f.entityType}|{f.code}", f => f.Id);
                var keptFields = new HashSet<int>();

                // Closes over fieldIds and keptFields, so every field saved anywhere in the tree
                // is counted before the sweep at the end.
                void SaveField(CustomDataField field)
                {
                    field.Id = IdFor(fieldIds, $"{field.inspectionTypeIdFK}|{field.entityType}|{field.code}");
                    keptFields.Add(fieldDb.Save(field));
                }

                // Recurses without a depth limit. Top-level categories of a type get parentId 0,
                // and nested ones get their parent category's id.
                void SaveCategories(ServiceModel.Category[] categories, int inspectionTypeId, int parentId)
                {
                    foreach (var category in categories ?? new ServiceModel.Category[0])
                    {
                        categoryDb.Save(new Model.Category
                        {
                            Id = category.id,
                            parentIdValue = parentId,
                            InspectionTypeIdFK = inspectionTypeId,
                            DisplayOrder = category.displayOrder,
                            Label = category.label,
                            LastObservedLocally = lastObserved.TryGetValue(category.id, out var date) ? date : null
                        });
                        SaveCategories(category.categories, inspectionTypeId, category.id);
                    }
                }

                void SaveTypes(ServiceModel.InspectionType[] types, int parentId)
                {
                    foreach (var type in types ?? new ServiceModel.InspectionType[0])
                    {
                        typeDb.Save(new Model.InspectionType(type.id, type.code, type.displayOrder, type.label, parentId));
                        // A type's categories are written before its custom fields and its child
                        // types.
                        SaveCategories(type.categories, type.id, 0);

                        foreach (var field in type.inspectionMetadata ?? new InspectionMetadata[0])
                        {
                            SaveField(new CustomDataField(type.id, EntityType.Inspection, field.code, ToDataType(field.dataType), field.lookupCategoryCode,
                                field.tabOrder, field.isRequired, false, false, true, true));
                        }
                        foreach (var field in type.observationMetadata ?? new ObservationMetadata[0])
                        {
                            // Observation fields fall back to displayOrder when the reply has no
                            // tabOrder.
                            SaveField(new CustomDataField(type.id, EntityType.Observation, field.code, ToDataType(field.dataType), field.lookupCategoryCode,
                                field.tabOrder ?? field.displayOrder, false, field.requiredForSafe, field.requiredForUnSafe, field.visibleForSafe, field.visibleForUnSafe));
                        }

                        // Child types get this type's id as parent. A whole subtree is stored
                        // before the next sibling type.
                        SaveTypes(type.inspectionTypes, type.id);
                    }
                }

                SaveTypes(response.inspectionTypes, 0);
                // Only after the whole tree is saved is the set of kept ids complete, so the
                // delete must come last.
                fieldDb.DeleteById(fieldIds.Values.Where(id => !keptFields.Contains(id)).ToArray());
            }
        }

        public async Task IncidentDataAsync(CancellationToken cancelToken)
        {
            MessageService.Instance.UpdateSyncStatus("Downloading incident data");
            var response = await Fetch<IIncidentCustomDataWebService, GetIncidentMetaDataResponse>(cancelToken);

            using (var fieldDb = ServiceLocator.Current.Get<ICustomDataFieldProvider>(true))
            {
                // Incident fields are keyed by code alone, since each is built with inspection
                // type 0 (the first constructor argument).
                var ids = KeepIds(fieldDb.SelectAll().Where(f => f.entityType == EntityType.Incident), f => f.code, f => f.Id);
                var kept = new HashSet<int>();
                foreach (var meta in response.incidentMetaData ?? new IncidentMetaData[0])
                {
                    var field = new CustomDataField(0, EntityType.Incident, meta.code, ToDataType(meta.dataType), meta.lookupCategoryCode,
                        meta.tabOrder, meta.required, false, false, true, true);
                    field.Id = IdFor(ids, meta.code);
                    kept.Add(fieldDb.Save(field));
                }
                fieldDb.DeleteById(ids.Values.Where(id => !kept.Contains(id)).ToArray());
            }
        }

        /// <summary>
        /// Each form definition is kept as a file of folder "formdefinition" named by its type
        /// ("SPSA" for JHA, "PTT"), where the collect screens read it.
        /// </summary>
        public async Task DownloadJhaDefinitionAsync(CancellationToken cancelToken)
        {
            MessageService.Instance.UpdateSyncStatus("Downloading form definitions");
            // Reads the raw JSON so it can be stored unchanged. The deserialized copy is only used
            // for Validate, which runs before anything is written.
            var json = await Execute<IJhaDefinitionWebService>(null, cancelToken);
            JsonConvert.DeserializeObject<CollectWebResponse>(json).Validate();

            // Each definition is stored as the server sent it, so nothing is lost to a round trip
            // through the model.
            var storage = ServiceLocator.Current.Get<IStorageService>(false);
            // A reply without "result" gives an empty array, so no file is written.
            foreach (var definition in JObject.Parse(json)["result"] ?? new JArray())
            {
                // The element is written compact, and its "type" value is used as the file name.
                storage.SaveTextToFile(definition.ToString(Formatting.None), "formdefinition", (string)definition["type"]);
            }
        }

        public async Task DownloadCategoryGroupsAsync(CancellationToken cancelToken)
        {
            MessageService.Instance.UpdateSyncStatus("Downloading QR category groups");
            var response = await Fetch<ICategoryGroupWebService, CategoryGroupResponse>(cancelToken);

            using (var db = ServiceLocator.Current.Get<ICategoryGroupProvider>(true))
            {
                // Groups are replaced wholesale. Each group's Id is its QR code.
                db.DeleteById(db.SelectAll().Select(g => g.Id).ToArray());
                foreach (var group in response.qrCodes ?? new ServiceModel.CategoryGroup[0])
                {
                    db.Save(new Model.CategoryGroup { Id = group.qrCode, GroupName = group.groupName, CategoryIds = group.subCategories });
                }
            }
        }

        /// <summary>
        /// Companies and contacts keep their local ids (observations point at them); the server's
        /// are matched through ServerId.
        /// </summary>
        public async Task PullContractorsAsync(CancellationToken cancelToken)
        {
            MessageService.Instance.UpdateSyncStatus("Downloading contractors");
            var response = await Fetch<IMyContractorsWebService, GetMyContractorResponse>(cancelToken);

            using (var companyDb = ServiceLocator.Current.Get<ICompanyProvider>(true))
            using (var contactDb = ServiceLocator.Current.Get<IContactProvider>(true))
            {
                // Both maps go from server id to local id and are read before any save, so they
                // reflect only what was stored before this download.
                var companyIds = companyDb.SelectServerIdToLocalIdMappings();
                var contactIds = contactDb.SelectServerIdToLocalIdMappings();

                // This loop only inserts or updates. Companies and contacts missing from the reply
                // stay stored.
                foreach (var company in response.results ?? new ServiceModel.Company[0])
                {
                    var localCompany = new Model.Company(company.id, company.name, true, null);
                    // Id 0 marks a company not seen before. A known one is saved over its existing
                    // local row.
                    localCompany.Id = companyIds.TryGetValue(company.id, out var companyId) ? companyId : 0;
                    // Save's returned id replaces the value, so the contacts below link to the
                    // local company id, not the server one.
                    localCompany.Id = companyDb.Save(localCompany);

                    foreach (var contact in company.contacts ?? new ServiceModel.Contact[0])
                    {
                        var localContact = new Model.Contact(contact.id, localCompany.Id, contact.firstName, contact.lastName, true, null);
                        localContact.Id = contactIds.TryGetValue(contact.id, out var contactId) ? contactId : 0;
                        contactDb.Save(localContact);
                    }
                }
            }
        }

        /// <summary>
        /// Projects and segments keep the server's ids; inspectors and observable companies and
        /// contacts are stored as local ids, so contractors must be pulled first.
        /// </summary>
        public async Task PullMyProjectsAsync(CancellationToken cancelToken)
        {
            MessageService.Instance.UpdateSyncStatus("Downloading projects");
            var response = await Fetch<IMyProjectsWebService, GetMyProjectsResponse>(cancelToken);

            using (var projectDb = ServiceLocator.Current.Get<IProjectProvider>(true))
            using (var segmentDb = ServiceLocator.Current.Get<ISegmentProvider>(true))
            using (var companyDb = ServiceLocator.Current.Get<ICompanyProvider>(true))
            using (var contactDb = ServiceLocator.Current.Get<IContactProvider>(true))
            {
                // Projects and segments keep server ids, so both tables are wiped and refilled.
                projectDb.DeleteById(projectDb.SelectAll().Select(p => p.Id).ToArray());
                segmentDb.DeleteById(segmentDb.SelectAll().Select(s => s.Id).ToArray());

                foreach (var project in response.results ?? new ServiceModel.Project[0])
                {
                    // Missing id lists are passed as empty arrays. Ids with no stored company or
                    // contact match nothing.
                    projectDb.Save(new Model.Project(project.id, project.region, project.title,
                        companyDb.SelectByServerIds(project.observableCompanyIDs ?? new int[0]),
                        contactDb.SelectByServerIds(project.observableContactIDs ?? new int[0]),
                        contactDb.SelectByServerIds(project.inspectorIDs ?? new int[0])));

                    foreach (var segment in project.segments ?? new Model.Segment[0])
                    {
                        // Each segment is stored with project.id as projectIdFK, the key that
                        // SegmentProvider queries by.
                        segmentDb.Save(new Model.Segment(segment.Id, segment.name, project.id));
                    }
                }
            }
        }

        /// <summary>
        /// The action items assigned to the current user; progress changed on the device and not yet
        /// sent is kept.
        /// </summary>
        public async Task DownloadActionItemsAsync(CancellationToken cancelToken)
        {
            MessageService.Instance.UpdateSyncStatus("Downloading action items");
            // With no signed-in contact, the request's assignee list is empty.
            var contactId = LoginService.Instance.CurrentAccount?.ContactId;
            var request = new ActionItemQueryRequest
            {
                pageNumber = 1,
                actionItemSearchCriteria = new ActionItemSearchCriteria { assignee = contactId.HasValue ? new[] { contactId.Value } : new int[0] }
            };
            var response = await Fetch<IGetActionItemsWebService, ActionItemQueryResponse>(cancelToken, JsonConvert.SerializeObject(request));

            using (var itemDb = ServiceLocator.Current.Get<IActionItemProvider>(true))
            using (var assigneeDb = ServiceLocator.Current.Get<IActionItemAssigneeProvider>(true))
            {
                // Read before the deletes. Otherwise the unsent progress would be gone by the time
                // it is merged back.
                var changed = assigneeDb.SelectChanged();
                itemDb.DeleteById(itemDb.SelectAll().Select(a => a.Id).ToArray());
                assigneeDb.DeleteById(assigneeDb.SelectAll().Select(a => a.Id).ToArray());

                foreach (var item in response.actionItem ?? new ServiceModel.ActionItem[0])
                {
                    itemDb.Save(new Model.ActionItem
                    {
                        Id = item.id,
                        CreatedDate = item.createDate,
                        CreatedByName = item.createdByName,
                        Status = item.status,
                        TargetDate = item.targetDate,
                        Title = item.title,
                        Description = item.description
                    });

                    foreach (var assignee in item.assignee ?? new ServiceModel.ActionItemAssignee[0])
                    {
                        // Matched on both action item id and contact id. Example: stored progress
                        // 50 with Changed for item 7, contact 3, and the reply says 0, so 50 is
                        // saved and Changed stays true.
                        var local = changed.FirstOrDefault(c => c.ActionItemId == item.id && c.ContactID == assignee.contactID);
                        assigneeDb.Save(new Model.ActionItemAssignee
                        {
                            ActionItemId = item.id,
                            ContactID = assignee.contactID,
                            Progress = local?.Progress ?? assignee.progress,
                            Changed = local != null
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the open issues, their comment history and image links; an issue changed on the
        /// device and not yet sent is kept as it is.
        /// </summary>
        public async Task GetOpenIssuesAsync(CancellationToken cancelToken)
        {
            // The Started status is stored and the started event is raised before the fetch, so
            // listeners hear of the download even if it fails at once.
            SettingsService.Instance.LastKnownIssueDownloadStatus = SyncOperationStatus.Started;
            Device.BeginInvokeOnMainThread(() => DispatcherService.Instance.OnIssueDownloadStarted(this, EventArgs.Empty));
            // The try covers both the fetch and the store. Any exception, cancellation included,
            // records Failed, raises the failed event on the main thread and is rethrown
            // unchanged.
            try
            {
                var response = await Fetch<IMyOpenIssuesWebService, OpenIssueFetchResponse>(cancelToken);

                using (var issueDb = ServiceLocator.Current.Get<IIssueProvider>(true))
                using (var commentDb = ServiceLocator.Current.Get<IIssueCommentProvider>(true))
                using (var photoDb = ServiceLocator.Current.Get<IPhotoProvider>(true))
                using (var ddValueDb = ServiceLocator.Current.Get<IDataDictionaryValueProvider>(true))
                using (var fieldDb = ServiceLocator.Current.Get<ICustomDataFieldProvider>(true))
                {
                    // These issue ids are spared on both sides: their rows, comments and photos
                    // are not deleted, and the reply's copies are skipped.
                    var modified = issueDb.SelectModifiedIssues().Select(i => i.Id).ToList();
                    // Every other issue is removed together with its comments and photos, so
                    // nothing is left pointing at a deleted issue.
                    foreach (var id in issueDb.SelectAllIds().Except(modified).ToArray())
                    {
                        issueDb.DeleteById(id);
                        commentDb.DeleteById(commentDb.SelectCommentsByIssueId(id).Select(c => c.Id).ToArray());
                        photoDb.DeleteByOpenIssueId(id);
                    }

                    foreach (var inspection in response.results ?? new OpenIssueInspection[0])
                    {
                        foreach (var observation in (inspection.observations ?? new OpenIssueObservation[0]).Where(o => !modified.Contains(o.id)))
                        {
                            // Looks a code up in the data dictionary for the given category and
                            // the observation's inspection type. An unknown code is shown as the
                            // code itself.
                            string Label(string code, string categoryCode) => ddValueDb.SelectBy(code, categoryCode, observation.inspectionTypeCode)?.Label ?? code;
                            issueDb.Save(new Issue
                            {
                                Id = observation.id,
                                ProjectTitle = inspection.projectTitle,
                                SegmentName = observation.projectSegmentName,
                                ContractorName = observation.contractorName,
                                ContactName = observation.contactName,
                                CategoryLabel = observation.safetyCategoryLabel,
                                SubCategoryLabel = observation.safetySubCategoryLabel,
                                SeverityCode = observation.severityCode,
                                SeverityValue = Label(observation.severityCode, "SEVERITY"),
                                Comments = observation.comments,
                                InspectionDate = inspection.inspectionDate,
                                InspectorName = inspection.inspector,
                                SecondaryInspectorName = inspection.secondaryInspectors,
                                AntecedentValue = string.Join(", ", (observation.antecedentCode ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => Label(c, "SAFETY_ANTECEDENT"))),
                                ActionRequiredValue = Label(observation.actionRequiredCode, "SAFETY_ACTION_REQUIRED"),
                                AssignedToValue = Label(observation.assignedToCode, "SAFETY_ASSIGNED_TO"),
                                AssignedToContactName = observation.assignedToContactName,
                                DueDate = observation.dueDate,
                                RecommendationComments = observation.recommendationComments,
                                // The server sends each custom value in the slot its field's code names (customDataNumeric1 …).
                                CustomValues = fieldDb.SelectByInspectionTypeAndEntityType(observation.inspectionTypeID, EntityType.Observation).OrderBy(f => f.displayOrder)
                                    .Select(f => (Field: f, Value: typeof(OpenIssueObservation).GetProperty(f.code)?.GetValue(observation))).Where(v => v.Value != null)
                                    .ToDictionary(v => v.Field.Name, v => v.Value is DateTime date ? date.ToString("MMM d yyyy")
                                        : v.Field.dataType == CustomDataType.Lookup ? Label((string)v.Value, v.Field.lookupCategoryCode) : v.Value.ToString())
                            });

                            foreach (var comment in observation.commentsList ?? new OpenIssueComment[0])
                            {
                                // Comments are linked to the issue by the observation id, which is
                                // also the issue's Id.
                                commentDb.Save(new IssueComment { IssueIdFK = observation.id, DateTime = comment.createDate, Name = comment.contactName, Comment = comment.comments });
                            }
                            foreach (var image in observation.uncorrectedImageList ?? new OpenIssueImage[0])
                            {
                                photoDb.Save(new Photo(observation.id, Photo.PhotoEntityType.ISSUE, false, image.fullResUrl, image.thumbUrl, image.reducedUrl));
                            }
                        }
                    }
                }

                // Completed is set only after every provider has been disposed.
                SettingsService.Instance.LastKnownIssueDownloadStatus = SyncOperationStatus.Completed;
                Device.BeginInvokeOnMainThread(() => DispatcherService.Instance.OnIssueDownloadCompleted(this, EventArgs.Empty));
            }
            catch
            {
                SettingsService.Instance.LastKnownIssueDownloadStatus = SyncOperationStatus.Failed;
                Device.BeginInvokeOnMainThread(() => DispatcherService.Instance.OnIssueDownloadFailed(this, EventArgs.Empty));
                throw;
            }
        }

        public async Task<SsoConfigResponse> DownloadSsoConfig(string zoneUrl)
        {
            var request = JsonConvert.SerializeObject(new SsoConfigRequest(zoneUrl));
            // Runs without cancellation. The zone URL travels in the request body.
            return await Fetch<ISsoConfigWebService, SsoConfigResponse>(CancellationToken.None, request);
        }

        public byte[] FetchImageFromWeb(string url)
        {
            // Blocks the calling thread until the async download ends, and any exception surfaces
            // from GetResult.
            return FetchImageFromWebAsync(url, CancellationToken.None).GetAwaiter().GetResult();
        }

        public async Task<byte[]> FetchImageFromWebAsync(string url, CancellationToken ct)
        {
            // A new WebDataService is created for each call.
            return await new WebDataService().GetBytesAsync(url, ct);
        }

        /// <summary>
        /// The stored rows' ids by a natural key, so a new download can save over the same rows.
        /// </summary>
        private static Dictionary<string, int> KeepIds<T>(IEnumerable<T> rows, Func<T, string> key, Func<T, int> id)
        {
            // When two stored rows share a key, the first one's id is kept. Example: ids 4 and 9
            // under one key map to 4, so 9 never appears in the map and the delete sweeps leave it
            // stored.
            return rows.GroupBy(key).ToDictionary(g => g.Key, g => id(g.First()));
        }

        private static int IdFor(Dictionary<string, int> ids, string key)
        {
            // 0 is what each download passes to Save for a row with no earlier id.
            return ids.TryGetValue(key, out var id) ? id : 0;
        }

        /// <summary>
        /// The server's data type names (TEXT, TEXTAREA, DATE, NUMERIC, LOOKUP) as CustomDataType.
        /// </summary>
        private static CustomDataType ToDataType(string dataType)
        {
            // Parsing ignores case, so "lookup" gives CustomDataType.Lookup. A null or
            // unrecognised name falls back to Text. Enum.TryParse also accepts numeric strings.
            return Enum.TryParse(dataType, true, out CustomDataType type) ? type : CustomDataType.Text;
        }
    }
}
