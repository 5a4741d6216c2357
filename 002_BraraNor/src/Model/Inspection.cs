/*
 * Holds one inspection record and stores its date and optional segment id as plain serializable
 * fields, with typed wrapper properties that convert on each access and are hidden from XML and
 * JSON. The related project, segment, inspector and secondary inspectors are looked up on first
 * read through providers from the service locator and kept in private fields. The project, segment
 * and inspector setters replace the cached object and raise PropertyChanged, and the segment and
 * inspector setters also write the matching id. Changing an id property directly leaves any cached
 * object in place.
 */
using Newtonsoft.Json;
using BraraNor.DataProvider.Abstraction;
using BraraNor.ExtensionMethods;
using BraraNor.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace BraraNor.Model
{
    /// <summary>
    /// Inspection Item - 
    /// Each Inspection record is defined by a data record.
    /// </summary>
    public class Inspection : Model, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public Inspection() {}

        /// <summary>
        /// Starts every new inspection with Activated and Reconciled false, and leaves ServerId,
        /// location, InspectorContactIds and the custom data lists at their defaults; the arrays
        /// passed in are stored as the same references.
        /// </summary>
        public Inspection(int projectId, int? projectSegmentId, DateTime dateTime, int inspectorContactId, int[] secondaryInspectorContactId
            , bool emailReport, string[] additionalEmailRecipients, string comments, string reviewedWith)
        {
            this.ProjectIdFK = projectId;
            this.Comments = comments;
            this.EmailReport = emailReport;
            this.Comments = comments;
            this.InspectorContactId = inspectorContactId;
            this.SecondaryInspectorContactIds = secondaryInspectorContactId;
            this.DateTime = dateTime;
            this.Activated = false;
            this.Reconciled = false;
            this.ProjectSegmentIdFK = projectSegmentId;
            this.AdditionalEmailRecipients = additionalEmailRecipients;
            this.ReviewedWith = reviewedWith;
        }

        public int Id { get; set; }
        public int ServerId { get; set; }
        public int ProjectIdFK { get; set; }
        public string Comments { get; set; }
        public bool EmailReport { get; set; }
        public string[] AdditionalEmailRecipients { get; set; }
        public int InspectorContactId { get; set; } 
        public int[] InspectorContactIds { get; set; }
        public int[] SecondaryInspectorContactIds { get; set; }
        /// <summary>
        /// Serializers skip this property and persist DateTimeTicksString instead, so the date
        /// survives as a single decimal tick count.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public DateTime DateTime
        {
            get { return DateTimeTicksString.DateTimeFromTicksString(); }
            // For example, a date of 0 ticks is stored as the string "0", and the getter parses
            // that string back with the extension method on every read.
            set { DateTimeTicksString = value.Ticks.ToString(); }
        }
        public string DateTimeTicksString { get; set; }

        public bool Activated { get; set; }

        /// <summary>
        /// Serializers skip this property and persist ProjectSegmentIdFKValue, an int that cannot
        /// hold null.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public int? ProjectSegmentIdFK {
            get { return ProjectSegmentIdFKValue.ToNullableInt(); }
            // Assigning null stores 0 in the backing int.
            set { ProjectSegmentIdFKValue = value.ValueOrZeroIfNull(); }
        }
        public int ProjectSegmentIdFKValue { get; set; }

        public bool Reconciled { get; set; }
        public string ReviewedWith { get; set; }

        // geolocation
        public string Latitude { get; set; }
        public string Longitude { get; set; }

        // custom data lists
        public int[] CustomDataValueTextIdFK { get; set; }
        public int[] CustomDataValueDateIdFK { get; set; }
        public int[] CustomDataValueNumericIdFK { get; set; }
        public int[] CustomDataValueLookupIdFK  { get; set; } 

        #region Cache Entities on Usage

        private Project _project;
        [XmlIgnore, JsonIgnore]
        public Project Project
        {
            // The provider is disposed after each lookup, and a null result is not remembered, so
            // a missing project triggers a new query on every read.
            get {
                if (_project == null)
                    using (var provider = ServiceLocator.Current.Get<IProjectProvider>(true))
                        _project = provider.SelectById(this.ProjectIdFK);

                return _project;
            }
            set {
                _project = value;
                RaisePropertyChanged("Project");
            }
        }

        private Segment _segment;
        [XmlIgnore, JsonIgnore]
        public Segment Segment
        {
            get {
                // With no segment id the getter never queries and returns null.
                if (_segment == null)
                    if (ProjectSegmentIdFK.HasValue)
                        using (var provider = ServiceLocator.Current.Get<ISegmentProvider>(true))
                            _segment = provider.SelectById(ProjectSegmentIdFK.Value);
                return _segment;
            }
            set {
                _segment = value;
                // Clearing the segment writes 0, not null, to the id, and the id setter stores
                // that as 0 in ProjectSegmentIdFKValue.
                ProjectSegmentIdFK = value != null ? value.Id : 0;
                RaisePropertyChanged("Segment");
            }
        }

        private Contact _inspector;
        [XmlIgnore, JsonIgnore]
        public Contact Inspector
        {
            get {
                if (_inspector == null)
                    using (var provider = ServiceLocator.Current.Get<IContactProvider>(true))
                        _inspector = provider.SelectById(InspectorContactId);
                return _inspector;
            }
            set
            {
                _inspector = value;
                // Clearing the inspector sets InspectorContactId to 0, which a later lazy load
                // would pass to the provider.
                InspectorContactId = (value != null ? value.Id : 0);
                RaisePropertyChanged("Inspector");
            }
        }

        private List<Contact> _SecondaryInspectors;
        [XmlIgnore, JsonIgnore]
        public List<Contact> SecondaryInspectors
        {
            // Read-only, so the list is built once from SecondaryInspectorContactIds by the
            // provider's array lookup and then reused.
            get {
                if (_SecondaryInspectors == null)
                    using (var provider = ServiceLocator.Current.Get<IContactProvider>(true))
                        _SecondaryInspectors = provider.SelectById(SecondaryInspectorContactIds).ToList();
                return _SecondaryInspectors;

            }
        }

        #endregion

        // INotifyPropertyChanged

        private void RaisePropertyChanged(string propertyName)
        {
            // Checks for subscribers first because invoking an event with no handlers would throw.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

        }


    }
}
