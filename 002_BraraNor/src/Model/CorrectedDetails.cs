/*
 * Holds the correction recorded against an unsafe-details row: the action taken, when it was
 * completed, and who corrected it, either as a data dictionary entry or as a contact. Each
 * optional id is kept as a plain integer, which is what serializers see. An ignored nullable view
 * converts it through the ToNullableInt and ValueOrZeroIfNull helpers. The completion moment is
 * stored as a ticks string. Related objects are loaded on demand through providers from
 * ServiceLocator and cached in the private fields.
 */
using BraraNor.ExtensionMethods;
using BraraNor.Services;
using BraraNor.DataProvider.Abstraction;
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace BraraNor.Model
{
    /// <summary>
    /// This class is used to interact with data related to our 'corrected_details' table.
    /// </summary>
    public class CorrectedDetails : Model
    {
        #region Fields

        /// <summary>
        /// Caches for the related objects. The contact cache is cleared when its id is set; the two
        /// dictionary caches are checked against the current id on each read.
        /// </summary>
        private Contact _CorrectedByContact;
        private DataDictionaryValue _ActionTaken;
        private DataDictionaryValue _CorrectedBy;

        #endregion

        #region Properties

        public int Id { get; set; }
        public int unsafeDetailsIdFK { get; set; }

        [XmlIgnore]
        [JsonIgnore]
        public int? actionTaken_DataDictionaryValueIdFK
        {
            get { return actionTakenDataDictionaryIdValue.ToNullableInt(); }
            set { actionTakenDataDictionaryIdValue = value.ValueOrZeroIfNull(); }
        }
        public int actionTakenDataDictionaryIdValue { get; set; }

        /// <summary>
        /// Holds the completion moment as DateTime.Ticks written in decimal text;
        /// actionCompletedDate reads and writes through it.
        /// </summary>
        public string ActionCompletedDateTicksString { get; set; }
        [XmlIgnore]
        [JsonIgnore]
        public DateTime actionCompletedDate
        {
            get { return ActionCompletedDateTicksString.DateTimeFromTicksString(); }
            set { ActionCompletedDateTicksString = value.Ticks.ToString(); }
        }

        [XmlIgnore]
        [JsonIgnore]
        public TimeSpan ActionCompletedTimeSpan
        {
            // Returns the time of day of the completion; for example, a completion at 14:30 yields
            // 14:30:00.
            get { return actionCompletedDate - actionCompletedDate.Date; }
            set
            {
                // An equal value skips the write and leaves the ticks string untouched. Otherwise
                // the date part is kept and the time is replaced, so a span of 25 hours moves the
                // result to 01:00 on the next day.
                if (ActionCompletedTimeSpan != value)
                {
                    actionCompletedDate = actionCompletedDate.Date.Add(value);
                }
            }
        }

        [XmlIgnore]
        [JsonIgnore]
        public int? correctedBy_DataDictionaryValueIdFK
        {
            get { return correctedByDataDictionaryIdValue.ToNullableInt(); }
            set { correctedByDataDictionaryIdValue = value.ValueOrZeroIfNull(); }
        }
        public int correctedByDataDictionaryIdValue { get; set; }

        [XmlIgnore]
        [JsonIgnore]
        public int? correctedByContactId
        {
            // Serializers see only correctedByContactIdValue, the plain integer below; this
            // nullable view is ignored by them.
            get { return correctedByContactIdValue.ToNullableInt(); }
            set
            {
                correctedByContactIdValue = value.ValueOrZeroIfNull();
                _CorrectedByContact = null; // clear memory cache        
            }
        }
        public int correctedByContactIdValue { get; set; }

        [XmlIgnore]
        [JsonIgnore]
        public Contact CorrectedByContact
        {
            get
            {
                // The contact is fetched only when nothing is cached and an id is set. If the
                // provider returns null, the lookup runs again on the next read.
                if (_CorrectedByContact == null)
                {
                    if (correctedByContactId.HasValue)
                    {
                        using (IContactProvider contactProvider = ServiceLocator.Current.Get<IContactProvider>())
                            _CorrectedByContact = contactProvider.SelectById(correctedByContactId.Value);
                    }
                }
                return _CorrectedByContact;
            }
            set
            {
                // Replaces only the cached object and leaves correctedByContactIdValue unchanged.
                // A later assignment to correctedByContactId discards this value.
                _CorrectedByContact = value;
            }
        }

        #endregion

        #region Constructors

        public CorrectedDetails() { }

        /// <summary>
        /// Assigns through the nullable properties, so each null id argument goes through
        /// ValueOrZeroIfNull, and the date goes through actionCompletedDate into its ticks string.
        /// </summary>
        public CorrectedDetails(int unsafeDetailsId, DateTime actionCompletedDate, int? actionTakenDDValueId, int? correctedByDDValueId = null, int? correctedByContactId = null)
        {
            this.unsafeDetailsIdFK = unsafeDetailsId;
            this.actionTaken_DataDictionaryValueIdFK = actionTakenDDValueId;
            this.actionCompletedDate = actionCompletedDate;
            this.correctedBy_DataDictionaryValueIdFK = correctedByDDValueId;
            this.correctedByContactId = correctedByContactId;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the entry for the action-taken id and reloads it when the cached entry's Id
        /// differs; for example, with a cached Id of 5 and the id now 7, it calls SelectById(7). A
        /// provider is obtained and disposed on every read while an id is set, including cache
        /// hits.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public DataDictionaryValue ActionTaken
        {
            get
            {
                // The cached value serves only the id that loaded it; setting the id to null resets
                // the cache.
                if (this.actionTaken_DataDictionaryValueIdFK.HasValue)
                    using (var db = ServiceLocator.Current.Get<IDataDictionaryValueProvider>())
                        return _ActionTaken?.Id == this.actionTaken_DataDictionaryValueIdFK ? _ActionTaken :
                               (_ActionTaken = db.SelectById(this.actionTaken_DataDictionaryValueIdFK.Value));
                else
                {
                    _ActionTaken = null;
                    return null;
                }
            }
        }
        /// <summary>
        /// Resolves the corrected-by entry in the same way, using
        /// correctedBy_DataDictionaryValueIdFK and _CorrectedBy.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public DataDictionaryValue CorrectedBy
        {
            get
            {
                // Same caching rule as ActionTaken.
                if (this.correctedBy_DataDictionaryValueIdFK.HasValue)
                    using (var db = ServiceLocator.Current.Get<IDataDictionaryValueProvider>())
                        return _CorrectedBy?.Id == this.correctedBy_DataDictionaryValueIdFK ? _CorrectedBy :
                               (_CorrectedBy = db.SelectById(this.correctedBy_DataDictionaryValueIdFK.Value));
                else
                {
                    _CorrectedBy = null;
                    return null;
                }
            }
        }

        #endregion
    }
}
