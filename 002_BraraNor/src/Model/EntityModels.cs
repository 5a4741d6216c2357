/*
 * Entity models that turn stored incident and inspection-type records into objects with typed
 * accessors. Incident keeps its optional integers as string properties and its date as a ticks
 * string, and these are what get serialized. Typed wrappers marked [XmlIgnore, JsonIgnore] convert
 * to and from those strings on every read and write. Related records are fetched through providers
 * obtained from ServiceLocator.Current: some are cached in private fields on first read, others
 * are queried again on every access. The two dashboard classes copy counts out of an
 * InspectionDashboardCount. InspectionType stores its parent id as a plain int, where a value of 0
 * or less means no parent, and it sorts by Id.
 */
using Newtonsoft.Json;
using BraraNor.DataProvider.Abstraction;
using BraraNor.ExtensionMethods;
using BraraNor.Services;
using BraraNor.ServiceModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace BraraNor.Model
{
    /// <summary>
    /// Only the public properties without [XmlIgnore, JsonIgnore] reach XmlSerializer and Json.NET
    /// output. Every ignored property is rebuilt from those, either by converting a string field or
    /// by querying a provider.
    /// </summary>
    public class Incident : Model
    {
        /// <summary>
        /// Lookup caches. Each is filled on the first read of its property and is never reset when
        /// the matching FK property is later set. Reading StatusCode and then changing StatusCodeFK
        /// still returns the first value.
        /// </summary>
        DataDictionaryValue _StatusCode;
        DataDictionaryValue _InsuranceTypeCode;
        DataDictionaryValue _InjuryCauseCode;
        DataDictionaryValue _MostSeriousOutcome;
        DataDictionaryValue _OSHAType;
        List<DataDictionaryValue> _BodyPartAffectedCode;
        List<DataDictionaryValue> _InjuryTypeCode;
        List<DataDictionaryValue> _IncidentTypeCode;
        Collection<Photo> _Photos;

        /// <summary>
        /// Holds the result of the first CustomDataValues read for the lifetime of the instance.
        /// </summary>
        List<CustomDataValue> _CustomDataValues;
        /// <summary>
        /// XmlSerializer needs this parameterless constructor. Instances built this way start with
        /// null lists, a null date string and zero ids.
        /// </summary>
        public Incident()
        {
        }


        /// <summary>
        /// Every argument is assigned through its property, so the nullable ints pass through their
        /// setters into the *Value strings and incidentDate becomes a ticks string. Id and ServerId
        /// are not set here and stay 0.
        /// </summary>
        public Incident(string caseNumber,int projectIdFK, int ContractorIdFK, int? ContactIdFK, string description, DateTime incidentDate, string incidentLocation, string injuryDescription, bool jobTransfer, string contactJobTitle, int? lostTimeInHours, int? mostSeriousOutcomeFK, int? numberDaysAway, int? numberDaysTransfer, int statusCodeFK, int? injuryCauseFK, int? insuranceTypeFK, List<int> bodyPartAffectedCodeFK, List<int> injuryTypeCodeFK, List<int> incidentTypeCodeFK, int? oSHATypeFK, bool isOAHAVisible)
        {
            this.CaseNumber = caseNumber;
            this.ProjectIdFK = projectIdFK;
            this.ContractorIdFK = ContractorIdFK;
            this.ContactIdFK = ContactIdFK;
            this.Description = description;
            this.IncidentDate = incidentDate;
            this.IncidentLocation = incidentLocation;
            this.InjuryDescription = injuryDescription;
            this.JobTransfer = jobTransfer;
            this.ContactJobTitle = contactJobTitle;
            this.LostTimeInHours = lostTimeInHours;
            this.MostSeriousOutcomeFK = mostSeriousOutcomeFK;
            this.NumberDaysAway = numberDaysAway;
            this.NumberDaysTransfer = numberDaysTransfer;
            this.StatusCodeFK = statusCodeFK;
            this.InjuryCauseFK = injuryCauseFK;
            this.InsuranceTypeFK = insuranceTypeFK;
            // The caller's list instances are stored as they are, so later changes the caller
            // makes to those lists show up in this incident.
            this.BodyPartAffectedCodeFK = bodyPartAffectedCodeFK;
            this.InjuryTypeCodeFK = injuryTypeCodeFK;
            this.IncidentTypeCodeFK = incidentTypeCodeFK;
            this.OSHATypeFK = oSHATypeFK;
            this.IsOSHAVisible = isOAHAVisible;
        }
        /// <summary>
        /// Id is the key that PhotoIdsFK and CustomDataValues query by. On an incident that has not
        /// been stored yet it is 0.
        /// </summary>
        public int Id { get; set; }
        public string CaseNumber { get; set; }
        public int ProjectIdFK { get; set; }
        public int ContractorIdFK { get; set; }
        public string Description { get; set; }
        public string IncidentLocation { get; set; }
        public string InjuryDescription { get; set; }
        public bool JobTransfer { get; set; }
        public string ContactJobTitle { get; set; }
        public int StatusCodeFK { get; set; }
        /// <summary>
        /// These lists may be null. The *Codes properties check for null, but the lookup-list
        /// properties below pass them to SelectByIds as they are.
        /// </summary>
        public List<int> BodyPartAffectedCodeFK { get; set; }
        public List<int> InjuryTypeCodeFK { get; set; }
        public List<int> IncidentTypeCodeFK { get; set; }

        public int ServerId { get; set; }
        public bool IsOSHAVisible { get; set; }

        /// <summary>
        /// These strings are the serialized form of the nullable int properties further down. Write
        /// them directly only with the format that ToNullableInt can parse back.
        /// </summary>
        public string LostTimeInHoursValue { get; set; }
        public string ContactIdFKValue { get; set; }
        public string MostSeriousOutcomeFKValue { get; set; }
        public string NumberDaysAwayValue { get; set; }
        public string NumberDaysTransferValue { get; set; }
        public string InjuryCauseFKValue { get; set; }
        public string InsuranceTypeFKValue { get; set; }
        public string OSHATypeFKValue { get; set; }

        /// <summary>
        /// The getter converts IncidentDateTimeTicksString on every read. A DateTime whose Ticks is
        /// 10,000,000 is stored as the string "10000000". Ticks do not carry DateTime.Kind, so the
        /// Kind does not survive the round trip.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public DateTime IncidentDate
        {
            get
            {
                return ExtensionMethods.Extensions.DateTimeFromTicksString(this.IncidentDateTimeTicksString);
            }

            set
            {
                this.IncidentDateTimeTicksString = value.Ticks.ToString();
            }
        }
        /// <summary>
        /// Serialized form of IncidentDate. It holds the decimal text of DateTime.Ticks.
        /// </summary>
        public string IncidentDateTimeTicksString { get; set; }

        /// <summary>
        /// The eight nullable int properties from here down share one pattern. The getter parses
        /// the backing *Value string with ToNullableInt, and the setter writes ValueOrNull of the
        /// new value back into that string. Nothing is stored in the int itself.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public int? LostTimeInHours
        {
            get
            {
                return LostTimeInHoursValue.ToNullableInt();
            }

            set
            {
                this.LostTimeInHoursValue = value.ValueOrNull();
            }
        }

        [XmlIgnore, JsonIgnore]
        public int? ContactIdFK
        {
            get
            {
                return ContactIdFKValue.ToNullableInt();
            }

            set
            {
                this.ContactIdFKValue = value.ValueOrNull();
            }
        }

        [XmlIgnore, JsonIgnore]
        public int? MostSeriousOutcomeFK
        {
            get
            {
                return MostSeriousOutcomeFKValue.ToNullableInt();
            }

            set
            {
                this.MostSeriousOutcomeFKValue = value.ValueOrNull();
            }
        }

        [XmlIgnore, JsonIgnore]
        public int? NumberDaysAway
        {
            get
            {
                return NumberDaysAwayValue.ToNullableInt();
            }

            set
            {
                this.NumberDaysAwayValue = value.ValueOrNull();
            }
        }

        [XmlIgnore, JsonIgnore]
        public int? NumberDaysTransfer
        {
            get
            {
                return NumberDaysTransferValue.ToNullableInt();
            }

            set
            {
                this.NumberDaysTransferValue = value.ValueOrNull();
            }
        }

        [XmlIgnore, JsonIgnore]
        public int? InjuryCauseFK
        {
            get
            {
                return InjuryCauseFKValue.ToNullableInt();
            }

            set
            {
                this.InjuryCauseFKValue = value.ValueOrNull();
            }
        }

        [XmlIgnore, JsonIgnore]
        public int? InsuranceTypeFK
        {
            get
            {
                return InsuranceTypeFKValue.ToNullableInt();
            }

            set
            {
                this.InsuranceTypeFKValue = value.ValueOrNull();
            }
        }

        [XmlIgnore, JsonIgnore]
        public int? OSHATypeFK
        {
            get
            {
                return OSHATypeFKValue.ToNullableInt();
            }

            set
            {
                this.OSHATypeFKValue = value.ValueOrNull();
            }
        }

        /// <summary>
        /// StatusCodeFK is not nullable, so the lookup runs even when it is 0. The result is cached
        /// only when it is not null, so a missing row is queried again on every read.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public DataDictionaryValue StatusCode
        {
            get
            {
                if(_StatusCode == null)
                {
                    // Each lookup opens its own provider and disposes it at the end of the using
                    // block. The returned value is kept after the provider is disposed.
                    using (var db = ServiceLocator.Current.Get<IDataDictionaryValueProvider>())
                    {
                        _StatusCode = db.SelectById(StatusCodeFK);
                    }
                }
                return _StatusCode;
            }
        }

        /// <summary>
        /// The FK is checked before the cache. Clearing InsuranceTypeFK makes this property return
        /// null, but the cached value comes back if the FK is set again, whatever the new id is.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public DataDictionaryValue InsuranceTypeCode
        {
            get
            {
                if(InsuranceTypeFK!=null)
                {
                    if (_InsuranceTypeCode == null)
                    {
                        using (var db = ServiceLocator.Current.Get<IDataDictionaryValueProvider>())
                        {
                            // InsuranceTypeFK is known to be non-null here, so getValue returns
                            // its value and never reaches its 0 fallback on this path.
                            _InsuranceTypeCode = db.SelectById(getValue(InsuranceTypeFK));
                        }
                    }
                    return _InsuranceTypeCode;
                }

                return null;
            }
        }

        [XmlIgnore, JsonIgnore]
        public DataDictionaryValue InjuryCauseCode
        {
            get
            {
                if (InjuryCauseFK != null)
                {
                    if (_InjuryCauseCode == null)
                    {
                        using (var db = ServiceLocator.Current.Get<IDataDictionaryValueProvider>())
                        {
                            _InjuryCauseCode = db.SelectById(getValue(InjuryCauseFK));
                        }
                    }
                    return _InjuryCauseCode;
                }

                return null;
            }
        }



        /// <summary>
        /// Same null-FK guard and caching as InsuranceTypeCode, keyed by MostSeriousOutcomeFK.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public DataDictionaryValue MostSeriousOutcome
        {
            get
            {
                if (MostSeriousOutcomeFK != null)
                {
                    if (_MostSeriousOutcome == null)
                    {
                        using (var db = ServiceLocator.Current.Get<IDataDictionaryValueProvider>())
                        {
                            _MostSeriousOutcome = db.SelectById(getValue(MostSeriousOutcomeFK));
                        }
                    }
                    return _MostSeriousOutcome;
                }

                return null;
            }
        }

        [XmlIgnore, JsonIgnore]
        public DataDictionaryValue OSHAType
        {
            get
            {
                if (OSHATypeFK != null)
                {
                    if (_OSHAType == null)
                    {
                        using (var db = ServiceLocator.Current.Get<IDataDictionaryValueProvider>())
                        {
                            _OSHAType = db.SelectById(getValue(OSHATypeFK));
                        }
                    }
                    return _OSHAType;
                }
                return null;
            }
        }

        /// <summary>
        /// BodyPartAffectedCodeFK is passed to SelectByIds even when it is null. A result of null
        /// leaves the cache empty, so the next read queries again.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public List<DataDictionaryValue> BodyPartAffectedCode
        {
            get
            {
                if (_BodyPartAffectedCode == null)
                {
                    using (var db = ServiceLocator.Current.Get<IDataDictionaryValueProvider>())
                    {
                        _BodyPartAffectedCode = db.SelectByIds(BodyPartAffectedCodeFK);
                    }
                }
                return _BodyPartAffectedCode;
            }
        }

        [XmlIgnore, JsonIgnore]
        public List<DataDictionaryValue> InjuryTypeCode
        {
            get
            {
                if (_InjuryTypeCode == null)
                {
                    using (var db = ServiceLocator.Current.Get<IDataDictionaryValueProvider>())
                    {
                        _InjuryTypeCode = db.SelectByIds(InjuryTypeCodeFK);
                    }
                }
                return _InjuryTypeCode;
            }
        }

        [XmlIgnore, JsonIgnore]
        public List<DataDictionaryValue> IncidentTypeCode
        {
            get
            {
                if (_IncidentTypeCode == null)
                {
                    using (var db = ServiceLocator.Current.Get<IDataDictionaryValueProvider>())
                    {
                        _IncidentTypeCode = db.SelectByIds(IncidentTypeCodeFK);
                    }
                }
                return _IncidentTypeCode;
            }
        }

        /// <summary>
        /// Not cached. Each read opens a provider and runs one SelectById per id, so three ids mean
        /// three queries on every access.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public List<string> IncidentTypeCodes
        {
            get
            {
                using (var db = ServiceLocator.Current.Get<IDataDictionaryValueProvider>())
                {
                    List<string> codes = new List<string>();
                    if (IncidentTypeCodeFK != null)
                    {
                        foreach (int id in IncidentTypeCodeFK)
                        {
                            // Duplicate ids produce duplicate codes, in the order of
                            // IncidentTypeCodeFK. A null result from SelectById throws here.
                            codes.Add(db.SelectById(id).Code);
                        }
                    }
                    // An empty or null id list yields null, not an empty list, so callers must
                    // check for null before iterating.
                    return codes.Count > 0 ? codes : null;
                }
            }
        }

        /// <summary>
        /// Same per-id lookup and null-for-empty result as IncidentTypeCodes, over
        /// BodyPartAffectedCodeFK.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public List<string> BodyPartAffectedCodes
        {
            get
            {
                using (var db = ServiceLocator.Current.Get<IDataDictionaryValueProvider>())
                {
                    List<string> codes = new List<string>();
                    if (BodyPartAffectedCodeFK != null)
                    {
                        foreach (int id in BodyPartAffectedCodeFK)
                        {
                            codes.Add(db.SelectById(id).Code);
                        }
                    }
                    return codes.Count > 0 ? codes : null;
                }
            }
        }

        /// <summary>
        /// Same per-id lookup and null-for-empty result, over InjuryTypeCodeFK.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public List<string> InjuryTypeCodes
        {
            get
            {
                using (var db = ServiceLocator.Current.Get<IDataDictionaryValueProvider>())
                {
                    List<string> codes = new List<string>();
                    if (InjuryTypeCodeFK != null)
                    {
                        foreach (int id in InjuryTypeCodeFK)
                        {
                            codes.Add(db.SelectById(id).Code);
                        }
                    }
                    return codes.Count > 0 ? codes : null;
                }
            }
        }

        /// <summary>
        /// Queried on every read, by Id. An incident with Id 0 asks the provider for the photos of
        /// incident 0.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public int[] PhotoIdsFK
        {
            get
            {
                using (var db = ServiceLocator.Current.Get<IPhotoProvider>())
                {
                    return db.SelectPhotoIdByIncidentId(Id);
                }
            }
        }

        /// <summary>
        /// Unlike the other relations, this one uses the provider passed in by the caller. The
        /// first result is cached, so later calls ignore their db argument. PhotoIdsFK still opens
        /// its own provider from ServiceLocator inside this call.
        /// </summary>
        public Collection<Photo> Photos(IPhotoProvider db)
        {
            return _Photos ?? (_Photos = new Collection<Photo>(db.SelectById(PhotoIdsFK).ToArray()));
        }

        /// <summary>
        /// Project and Contractor are not cached. Every read opens a provider and runs a new query,
        /// and returns a new object each time if the provider builds one per call.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public Project Project
        {
            get
            {
                using (var db = ServiceLocator.Current.Get<IProjectProvider>())
                {
                    return db.SelectById(ProjectIdFK);
                }
            }
        }

        [XmlIgnore, JsonIgnore]
        public Company Contractor
        {
            get
            {
                using (var db = ServiceLocator.Current.Get<ICompanyProvider>())
                {
                    return db.SelectById(ContractorIdFK);
                }
            }
        }

        /// <summary>
        /// When ContactIdFK has no value this returns null without touching a provider.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public Contact Contact
        {
            get
            {
                if (ContactIdFK.HasValue)
                {
                    using (var db = ServiceLocator.Current.Get<IContactProvider>())
                    {
                        return db.SelectById(ContactIdFK.Value);
                    }

                }
                else return null;
            }
        }

        /// <summary>
        /// The first read builds the list and later reads return that same list object. Changes
        /// made to it stay in memory until the instance is discarded.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public List<CustomDataValue> CustomDataValues
        {
            get
            {
                return _CustomDataValues ?? (_CustomDataValues = CreateCustomDataValuesRelationship());
            }
        }

        /// <summary>
        /// Selects custom data by the pair (EntityType.Incident, Id) and copies the result into a
        /// new List that this incident owns.
        /// </summary>
        List<CustomDataValue> CreateCustomDataValuesRelationship()
        {
            using (var db = ServiceLocator.Current.Get<ICustomDataValueProvider>())
            {
                return new List<CustomDataValue>(db.SelectByEntityTypeAndEntityId(EntityType.Incident, this.Id));
            }
        }

        /// <summary>
        /// Turns null into 0. 7 gives 7, and null gives 0.
        /// </summary>
        private int getValue(int? value)
        {
            if (value!=null)
            {
                return value.Value;
            }
            return 0;
        }
    }

    /// <summary>
    /// The constructor copies the weekly count, the monthly count and the type label from
    /// countItem, and leaves Id at 0. A null countItem throws.
    /// </summary>
    public class InspectionDashboard : Model
    {
        public InspectionDashboard() { }
        public InspectionDashboard(InspectionDashboardCount countItem)
        {

            this.WeeklyCount = countItem.weeklyInspectionCount;
            this.MonthlyCount = countItem.monthlyInspectionCount;
            this.InspectionType = countItem.inspectionType;
        }
        public int Id { get; set; }
        public int WeeklyCount { get; set; }
        public int MonthlyCount { get; set; }
        public string InspectionType { get; set; }
    }

    /// <summary>
    /// Same fields and same copying constructor as InspectionDashboard.
    /// </summary>
    public class InspectionDashboardV2 : Model
    {
        public InspectionDashboardV2() { }
        public InspectionDashboardV2(InspectionDashboardCount countItem)
        {

            this.WeeklyCount = countItem.weeklyInspectionCount;
            this.MonthlyCount = countItem.monthlyInspectionCount;
            this.InspectionType = countItem.inspectionType;
        }
        public int Id { get; set; }
        public int WeeklyCount { get; set; }
        public int MonthlyCount { get; set; }
        public string InspectionType { get; set; }
    }

    /// <summary>
    /// Instances order by Id through CompareTo. ParentType resolves parentId lazily through
    /// IInspectionTypeProvider.
    /// </summary>
    public class InspectionType : Model, IComparable
    {
        public int Id { get; set; }



        /// <summary>
        /// These lower-case member names are part of the serialized form, so renaming them changes
        /// the XML and JSON output.
        /// </summary>
        public string code { get; set; }
        public int displayOrder { get; set; }
        public string label { get; set; }

        /// <summary>
        /// The typed view over parentIdValue. A stored value of 5 reads as 5, while 0 and -3 both
        /// read as null. Setting null stores 0, and setting -3 stores -3, which still reads back as
        /// null.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public int? parentId
        {
            get
            {
                if (this.parentIdValue > 0) { return parentIdValue; } else { return null; }
            }
            set
            {
                if (value != null) { this.parentIdValue = value.Value; } else { this.parentIdValue = 0; }
            }
        }
        /// <summary>
        /// Serialized form of parentId. A value of 0 or less means the type has no parent.
        /// </summary>
        public int parentIdValue { get; set; }

        public InspectionType()
        {

        }
        /// <summary>
        /// The default parentId of 0 goes through the setter and is stored as 0, so a type built
        /// without a parent reports parentId as null.
        /// </summary>
        public InspectionType(int id, string code, int displayOrder, string label, int parentId = 0)
        {
            this.Id = id;
            this.code = code;
            this.displayOrder = displayOrder;
            this.label = label;
            this.parentId = parentId;
        }

        /// <summary>
        /// Holds the parent loaded by ParentType. It is not reset when parentId changes.
        /// </summary>
        InspectionType _ParentType;

        [XmlIgnore, JsonIgnore]
        public InspectionType ParentType
        {
            get
            {
                // The cache is checked first, so a parent loaded before a change of parentId is
                // still returned after it. A lookup that returns null is repeated on the next
                // read.
                if (_ParentType == null)
                {
                    if (parentId != null)
                    {
                        using (var db = ServiceLocator.Current.Get<IInspectionTypeProvider>())
                        {
                            _ParentType = db.SelectById(parentId.Value);
                        }
                    }
                }
                return _ParentType;
            }
        }
        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="obj">An object to compare with this instance.</param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared. The return value has these meanings: Value Meaning Less than zero This instance precedes <paramref name="obj" /> in the sort order. Zero This instance occurs in the same position in the sort order as <paramref name="obj" />. Greater than zero This instance follows <paramref name="obj" /> in the sort order.
        /// </returns>
        public int CompareTo(object obj)
        {
            // Null and any object that is not an InspectionType compare as -1, so this instance
            // sorts before them.
            var it = obj as InspectionType;
            if (it == null)
                return -1;
            // Order depends only on Id. displayOrder and label take no part in it, so two types
            // with the same Id compare as equal.
            return this.Id.CompareTo(it.Id);
        }
    }
}
