/*
 * Describes the unsafe-condition details attached to an observation: antecedents, severity,
 * required action, assignee, due date and recommendations. Optional foreign keys are exposed as
 * nullable properties but stored in plain int properties, which are the ones serialized, and each
 * key setter clears its cached lookup object. Related Contact, DataDictionaryValue and
 * CorrectedDetails objects are fetched on demand through providers from ServiceLocator, each
 * requested as a new instance and disposed right after the call. Delete removes any linked
 * corrected details before the record itself.
 */
using BraraNor.DataProvider.Abstraction;
using BraraNor.ExtensionMethods;
using BraraNor.Model;
using BraraNor.Services;
using Newtonsoft.Json;

namespace BraraNor.Model
{
    public class UnsafeDetails : Model
    {

        /// <summary>
        /// Caches for looked-up objects; a null cache means the next read queries its provider.
        /// </summary>
        int _severityPK;
        Contact _AssignedToContact;
        DataDictionaryValue _Severity;
        DataDictionaryValue _ActionRequired;
        DataDictionaryValue _AssignedTo;
        CorrectedDetails _CorrectedDetails;

        /*
          UnsafeDetails fields
         */

        public int Id { get; set; }
        public int observationIdFK { get; set; }

        [System.Obsolete("This field should no longer be used and existing values should be migrated to the AntecedentIds field")]
        public int AntecedentFKValue { get; set; }
        public int[] AntecedentIds { get; set; }

        public int severity_DataDictionaryValueIdFK
        {
            get { return _severityPK; }
            // Clearing _Severity keeps the cache in step with the new key, though the Severity
            // getter reloads on every read anyway.
            set
            {
                _severityPK = value;
                _Severity = null;
            }
        }
        [System.Xml.Serialization.XmlIgnore
        ,JsonIgnore]
        public int? actionRequired_DataDictionaryValueIdFK
        {
            // The nullable view is derived from ActionRequiredFKValue through ToNullableInt, and
            // writes go back through ValueOrZeroIfNull; since both serializers ignore this
            // property, only the int property is persisted.
            get { return this.ActionRequiredFKValue.ToNullableInt(); }

            set
            {
                this.ActionRequiredFKValue = value.ValueOrZeroIfNull();
                // Drops the cached ActionRequired value so the next read loads the record for the
                // new key.
                _ActionRequired = null;
            }
        }
        public int ActionRequiredFKValue { get; set; }

        [System.Xml.Serialization.XmlIgnore
        ,JsonIgnore]
        public int? assignedTo_DataDictionaryValueIdFK
        {
            get
            {
                return this.AssignedToFKValue.ToNullableInt();
            }
            set
            {
                this.AssignedToFKValue = value.ValueOrZeroIfNull();
                _AssignedTo = null;
            }
        }
        public int AssignedToFKValue { get; set; }

        [System.Xml.Serialization.XmlIgnore
        ,JsonIgnore]
        public int? assignedToContactId
        {
            get
            {
                return this.AssignedToContactIdValue.ToNullableInt();
            }
            set
            {
                this.AssignedToContactIdValue = value.ValueOrZeroIfNull();
                _AssignedToContact = null;
            }
        }
        public int AssignedToContactIdValue { get; set; }

        [System.Xml.Serialization.XmlIgnore
        ,JsonIgnore]
        public Contact AssignedToContact
        {
            get
            {
                // A cached contact is returned as is, even if it came from the setter; otherwise
                // the contact is loaded only when assignedToContactId has a value, and null is
                // returned when it has none.
                if (_AssignedToContact == null)
                {
                    if (this.assignedToContactId.HasValue)
                    {
                        using (var dataProvider = ServiceLocator.Current.Get<IContactProvider>(forceNewInstance: true))
                        {
                            _AssignedToContact = dataProvider.SelectById((int)this.assignedToContactId);
                        }
                        return _AssignedToContact;
                    }
                    else
                        return _AssignedToContact;
                }
                else
                    return _AssignedToContact;
            }
            set
            {
                // Stores the object without touching AssignedToContactIdValue, so the stored ID
                // and this cached contact can differ until assignedToContactId is set again.
                _AssignedToContact = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore
        ,JsonIgnore]
        public System.DateTime dueDate
        {
            // The due date is persisted as the decimal string of its Ticks and rebuilt by
            // DateTimeFromTicksString on each read.
            get { return this.DueDateTicksString.DateTimeFromTicksString(); }
            set { this.DueDateTicksString = value.Ticks.ToString(); }
        }

        public string DueDateTicksString { get; set; }

        [System.Xml.Serialization.XmlIgnore
        , JsonIgnore]
        public System.TimeSpan DueDateTimeSpan
        {
            // Yields the time-of-day part: a due time of 14:30 gives 14:30:00.
            get { return dueDate - dueDate.Date; }
            set
            {
                // Only a changed value rewrites dueDate; setting 09:00 on a due time of 14:30
                // keeps the calendar day, replaces the time and produces a new ticks string.
                if (this.DueDateTimeSpan != value)
                    this.dueDate = this.dueDate.Date.Add(value);
            }
        }
        public string recommendationComments { get; set; }

        [System.Xml.Serialization.XmlIgnore
        ,JsonIgnore]
        public int? CorrectedDetailsIdFK
        {
            get
            {
                // Queried afresh on every read, so a caller that reads it twice runs two lookups.
                using (var correctedDetailsProvider = ServiceLocator.Current.Get<ICorrectedDetailsProvider>(forceNewInstance: true))
                {
                    return correctedDetailsProvider.SelectCorrectedDetailsIdByUnsafeDetailsId(this.Id);
                }
            }
        }

        public UnsafeDetails() { }

        /// <summary>
        /// Creates a new UnsafeDetails and assigns a unique ID
        /// </summary>
        /// <param name="observationId">ObservationItem ID which the details are attached to</param>
        public UnsafeDetails(int observationId, int[] antecedentDataDictionaryValueIds, int severity_DataDictionaryValueId,
            int? actionRequired_DataDictionaryValueId, int? assignedTo_DataDictionaryValueId,
            int? assignedTo_ContactId, System.DateTime dueDate, string recommendationComments)
        {
            // The constructor goes through the property setters, so nullable IDs are converted to
            // their int storage, caches are cleared and dueDate becomes a ticks string; Id is left
            // at 0.
            this.observationIdFK = observationId;
            this.AntecedentIds = antecedentDataDictionaryValueIds;
            this.severity_DataDictionaryValueIdFK = severity_DataDictionaryValueId;

            this.actionRequired_DataDictionaryValueIdFK = actionRequired_DataDictionaryValueId;
            this.assignedTo_DataDictionaryValueIdFK = assignedTo_DataDictionaryValueId;
            this.assignedToContactId = assignedTo_ContactId;

            this.dueDate = dueDate;
            this.recommendationComments = recommendationComments;
        }

        //--------------------------------------------------------------------------
        // methods
        //--------------------------------------------------------------------------

        [System.Xml.Serialization.XmlIgnore
        , JsonIgnore]
        public DataDictionaryValue Severity
        {
            // Unlike the other lookups, this one ignores _Severity and reloads the value on every
            // read, with no check on the key.
            get
            {

                using (var dataProvider = ServiceLocator.Current.Get<IDataDictionaryValueProvider>(forceNewInstance: true))
                {
                    _Severity = dataProvider.SelectById(severity_DataDictionaryValueIdFK);
                }

                return _Severity;
            }
        }

        [System.Xml.Serialization.XmlIgnore
        , JsonIgnore]
        public DataDictionaryValue ActionRequired
        {
            get
            {
                // Without a key the cache is cleared and null returned; with a key a cached value
                // is reused, and only a null cache triggers a lookup.
                if (actionRequired_DataDictionaryValueIdFK.HasValue)
                {
                    if (_ActionRequired == null)
                    {
                        using (var dataProvider = ServiceLocator.Current.Get<IDataDictionaryValueProvider>(forceNewInstance: true))
                        {
                            _ActionRequired = dataProvider.SelectById((int)actionRequired_DataDictionaryValueIdFK);
                        }
                    }
                    
                    return _ActionRequired;
                }
                else
                {
                    _ActionRequired = null;
                    return null;
                }
            }
        }
        [System.Xml.Serialization.XmlIgnore
        , JsonIgnore]
        public DataDictionaryValue AssignedTo
        {
            get
            {
                // Same caching rule as ActionRequired, keyed by
                // assignedTo_DataDictionaryValueIdFK.
                if (assignedTo_DataDictionaryValueIdFK.HasValue)
                {
                    if (_AssignedTo == null)
                    { 
                        using (var dataProvider = ServiceLocator.Current.Get<IDataDictionaryValueProvider>(forceNewInstance: true))
                        {
                            _AssignedTo = dataProvider.SelectById((int)assignedTo_DataDictionaryValueIdFK);
                        }
                    }
                    
                    return _AssignedTo;
                }
                else
                {
                    _AssignedTo = null;
                    return null;
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore
        , JsonIgnore]
        public CorrectedDetails CorrectedDetails
        {
            get
            {
                // CorrectedDetailsIdFK runs its provider query once for this check and again for
                // the cast below; a cached object is returned without comparing its Id to the
                // current key.
                if (CorrectedDetailsIdFK.HasValue)
                {
                    if (_CorrectedDetails == null)
                    {
                        using (var correctedDetailsProvider = ServiceLocator.Current.Get<ICorrectedDetailsProvider>(forceNewInstance: true))
                        {
                            _CorrectedDetails = correctedDetailsProvider.SelectById((int)CorrectedDetailsIdFK);
                        }   
                    }
                    
                    return _CorrectedDetails;
                }
                // Returns null when no corrected details exist for this Id, leaving any cached
                // object in place.
                return null;
            }
        }


        internal void Delete()
        {

            // delete attached Corrected Details if there are any
            if (CorrectedDetailsIdFK.HasValue && this.CorrectedDetails != null)
            {
                // Runs only when an ID exists and the object loads; the child row is removed
                // first, then this record by its own Id.
                using (var correctedDetailsProvider = ServiceLocator.Current.Get<ICorrectedDetailsProvider>(forceNewInstance: true))
                {
                    correctedDetailsProvider.DeleteById(this.CorrectedDetails.Id);
                }
            }

            // delete this Unsafe Details record

            using (var unsafeDetailsProvider = ServiceLocator.Current.Get<IUnsafeDetailsProvider>(forceNewInstance: true))
            {
                // Deletes by Id whether or not corrected details were found.
                unsafeDetailsProvider.DeleteById(Id);
            }
        }
    }
}
