/*
 * Represents a company row and its contacts. The server id is a nullable view over the plain
 * integer ServerIdValue, and serializers see only that integer. Contact ids and contact objects
 * are loaded lazily through IContactProvider from ServiceLocator and cached in private fields.
 * Save stores the company first, so its resulting Id can be written onto each contact before that
 * contact is saved. It then clears the cached id list.
 */
using BraraNor.DataProvider.Abstraction;
using BraraNor.ExtensionMethods;
using BraraNor.Services;
using BraraNor.ViewModel;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace BraraNor.Model
{
    /// <summary>
    /// This class is used to interact with data related to our 'companies' table.
    /// </summary>
    public class Company : Model, IComparable
    {
        #region Properties

        public int Id { get; set; }

        [XmlIgnore]
        [JsonIgnore]
        public int? ServerId
        {
            // Any ServerIdValue at or below zero reads as null, so 0 and, for example, -3 both
            // mean there is no server id.
            get
            {
                if (ServerIdValue > 0)
                    return ServerIdValue;
                else
                    return null;
            }
            set
            {
                // Null is stored as 0, which the getter turns back into null.
                ServerIdValue = value.HasValue ? value.Value : 0;
            }
        }

        public int ServerIdValue { get; set; }
        public string Name { get; set; }
        public bool IsReconciled { get; set; }
        public string UnreconciledUuid { get; set; }

        [XmlIgnore]
        [JsonIgnore]
        public int[] ContactFK
        {
            get
            {
                // A provider is obtained and disposed on every read, even when the array is
                // already cached. The query runs only while _ContactFK is null and uses the
                // current Id.
                using (var contactProvider = ServiceLocator.Current.Get<IContactProvider>())
                    return _ContactFK ?? (_ContactFK = contactProvider.SelectContactIdsForCompany(Id));
            }
        } private int[] _ContactFK;

        #endregion

        #region Constructors

        public Company() { }

        public Company(int? serverId, string name, bool reconciled, string unreconciledUuid)
        {
            // A null serverId becomes 0, which ServerId then reads back as null.
            ServerId = serverId.HasValue ? serverId.Value : 0;
            Name = name;
            IsReconciled = reconciled;
            UnreconciledUuid = unreconciledUuid;
        }

        public Company(int id, string name)
        {
            Id = id;
            Name = name;
        }

        #endregion

        #region Methods

        [XmlIgnore]
        [JsonIgnore]
        public Contact[] Contacts
        {
            get
            {
                // Contacts are fetched once for the Id current at the first read and are not
                // refreshed if Id changes later. Save does not clear this cache.
                using (var contactProvider = ServiceLocator.Current.Get<IContactProvider>())
                    return _Contacts ?? (_Contacts = contactProvider.SelectByCompanyId(Id));
            }
        } private Contact[] _Contacts;


        public void Save()
        {
            // The company is saved first because the Id returned here becomes the foreign key
            // written onto each contact below.
            using (var companyProvider = ServiceLocator.Current.Get<ICompanyProvider>())
                Id = companyProvider.Save(this);

            using (var contactProvider = ServiceLocator.Current.Get<IContactProvider>())
            {
                var incomingContacts = new List<int>();
                foreach (var contact in Contacts)
                {
                    contact.CompanyIdFK = this.Id;
                    contact.Id = contactProvider.Save(contact);
                    incomingContacts.Add(contact.Id);
                }

                // Only the id cache is cleared, so the next ContactFK read queries the provider
                // again.
                _ContactFK = null;
            }
        }

        public int CompareTo(object obj)
        {
            if (obj is Company)
            {
                Company other = (Company)obj;
                // Ordering uses Name alone, and this instance's Name must not be null. A
                // non-Company argument returns 1, which sorts this company after it.
                return this.Name.CompareTo(other.Name);
            }
            else
                return 1;
        }

        /// <summary>
        /// Creates a new <see cref="MultiSelectItem"/> instance based on this company.
        /// </summary>
        /// <param name="useServerId">
        /// If True, uses the <see cref="ServerId"/> as the string ID. 
        /// <para/>If false, uses the internal database <see cref="Id"/> as the string ID.
        /// </param>
        public MultiSelectItem ToMultiSelectItem(bool useServerId)
        {
            // When useServerId is true, ServerId must have a value (ServerIdValue above 0);
            // otherwise .Value throws InvalidOperationException.
            return new MultiSelectItem(useServerId ? ServerId.Value.ToString() : Id.ToString(), Name, false, false, MultiSelectItemType.Company);
        }

        #endregion
    }
}
