/*
 * Represents a project with a region and title and links it to companies and contacts through
 * arrays of IDs. The Inspectors, ObservableContacts and ObservableCompanies collections are built
 * on first read by loading those IDs through providers from ServiceLocator, and are then cached.
 * Any add, remove or replace on such a collection rewrites the matching ID array from the
 * collection's current contents. Segment IDs are not stored but fetched from the segment provider
 * each time they are read. The relation properties are ignored by XML and JSON serialization, so
 * the stored links are the ID arrays.
 */
using System;
using BraraNor.Services;
using System.Collections.ObjectModel;
using System.Linq;
using BraraNor.DataProvider.Abstraction;
using Newtonsoft.Json;
using BraraNor.ExtensionMethods;
using BraraNor.ViewModel;

namespace BraraNor.Model
{
    public class Project : Model, IComparable
    {

        //=====================================================================================
        // Relationships 
        //=====================================================================================



        private Collection<Contact> _Inspectors;
        /// <summary>
        /// These backing fields stay null until the matching property is first read; later
        /// assignments to the ID arrays do not rebuild a collection already cached here.
        /// </summary>
        private Collection<Contact> _ObservableContacts;
        private Collection<Company> _ObservableCompanies; 
        //=====================================================================================
        // Fields 
        //=====================================================================================

        public int Id { get; set; }
        public string region { get; set; }
        public string title { get; set; }

        [System.Xml.Serialization.XmlIgnore
       , JsonIgnore]
        public int[] segmentIdFK
        {
            get
            {
                // A fresh provider instance is requested and disposed on every read, so each
                // access runs a new lookup and returns a new array.
                using (ISegmentProvider segmentProvider = ServiceLocator.Current.Get<ISegmentProvider>(true))
                {
                    return segmentProvider.SelectIdsByProjectId(this.Id);
                }
            }
        }
        public int[] observableCompanyFK { get; set; }
        public int[] observableContactFK { get; set; }
        public int[] inspectorContactFK { get; set; }

        public Project()
        {

        }

        /// <summary>
        /// Create a new project instance with all settings
        /// </summary>
        /// <param name="region">Project's region</param>
        /// <param name="title">Project's title</param>
        public Project(int id, string region, string title,
                        int[] observableCompanyFK, int[] observableContactFK, int[] inspectorContactFK)
        {
            this.Id = id;
            this.region = region;
            this.title = title;
            this.observableCompanyFK = observableCompanyFK;
            this.observableContactFK = observableContactFK;
            this.inspectorContactFK = inspectorContactFK;
        }
        //=====================================================================================
        // Relationship Methods 
        //=====================================================================================

        [System.Xml.Serialization.XmlIgnore
        ,JsonIgnore]
        public Collection<Contact> Inspectors
        {
            get
            {
                // Built once on first access; the ?? with assignment stores the result in the
                // field, so later reads reuse the same collection and its change handler.
                return _Inspectors ?? (_Inspectors = CreateInspectorsRelation());
            }
        }

        [System.Xml.Serialization.XmlIgnore
        ,JsonIgnore]
        public Collection<Contact> ObservableContacts
        {
            get
            {
                return _ObservableContacts ?? (_ObservableContacts = CreateObservableContactsRelation());
            }
        }

        [System.Xml.Serialization.XmlIgnore
        ,JsonIgnore]
        public Collection<Company> ObservableCompanies
        {
            get
            {
                return _ObservableCompanies ?? (_ObservableCompanies = CreateObservableCompaniesRelation());
            }

        }

        private ObservableCollection<Company> CreateObservableCompaniesRelation()
        {
            using (var companyProvider = ServiceLocator.Current.Get<ICompanyProvider>(forceNewInstance: true))
            {
                // A null ID array yields an empty collection; otherwise the ObservableCollection
                // constructor copies the selected companies before the using block disposes the
                // provider.
                var result = new ObservableCollection<Company>(observableCompanyFK == null ? Enumerable.Empty<Company>() : companyProvider.SelectById(observableCompanyFK));
                // Only changes made after construction raise this event, so the initial load does
                // not rewrite observableCompanyFK.
                result.CollectionChanged += (sender, eventArgs) =>
                {
                    SyncObservableCompaniesFK();
                };

                return result;
            }

        }

        private void SyncObservableCompaniesFK()
        {
            // Replaces the array with the IDs in collection order: companies 3 and 7 plus an added
            // 9 give [3, 7, 9], and clearing the collection gives an empty array rather than null.
            this.observableCompanyFK = _ObservableCompanies.Select(i => i.Id).ToArray();
        }

        private ObservableCollection<Contact> CreateInspectorsRelation()
        {
            using (var contactProvider = ServiceLocator.Current.Get<BraraNor.DataProvider.Abstraction.IContactProvider>(forceNewInstance: true))
            {
                var result = new ObservableCollection<Contact>(inspectorContactFK == null ? Enumerable.Empty<Contact>() : contactProvider.SelectById(inspectorContactFK));
                result.CollectionChanged += (sender, eventArgs) =>
                {
                    SyncInspectorsFK();
                };

                return result;
            }
        }

        private ObservableCollection<Contact> CreateObservableContactsRelation()
        {
            using (var contactProvider = BraraNor.Services.ServiceLocator.Current.Get<BraraNor.DataProvider.Abstraction.IContactProvider>(forceNewInstance: true))
            {
                var result = new ObservableCollection<Contact>(observableContactFK == null ? Enumerable.Empty<Contact>() : contactProvider.SelectById(observableContactFK));
                result.CollectionChanged += (s, e) =>
                   {
                       SyncObservableContactsFK();
                   };

                return result;
            }
        }

        private void SyncObservableContactsFK()
        {
            this.observableContactFK = _ObservableContacts.Select(i => i.Id).ToArray();
        }

        private void SyncInspectorsFK()
        {
            this.inspectorContactFK = _Inspectors.Select(i => i.Id).ToArray();
        }

        //=====================================================================================
        // Methods 
        //=====================================================================================

        /**
         * Implementation to satisfy the IComparable interface to be able to sort
         * Project objects based on project title field
         */
        public int CompareTo(object obj)
        {
            // Orders projects by title with culture-aware string comparison; the argument is cast
            // with as, so it must be a Project whose title can be read.
            return this.title.CompareTo((obj as Project).title);
        }

        public MultiSelectItem ToMultiSelectItem()
        {
            // Passes the Id as a string and the title, with both flags false and the Generic item
            // type.
            return new MultiSelectItem(this.Id.ToString(), title, false, false, MultiSelectItemType.Generic);
        }
    }
}
