using BraraNor.ExtensionMethods;
using System;
using System.Xml.Serialization;
using BraraNor.ViewModel;
using Newtonsoft.Json;

namespace BraraNor.Model
{
    /// <summary>
    /// This class is used to interact with data related to our 'contacts' table.
    /// </summary>
    public class Contact : Model, IComparable
    {
        #region Properties

        public int Id { get; set; }

        /// <summary>
        /// Same convention as Company: ServerIdValue of 0 or below reads back as null.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public int? ServerId
        {
            get
            {
                if (ServerIdValue > 0)
                    return ServerIdValue;
                else
                    return null;
            }
            set
            {
                ServerIdValue = value.HasValue ? value.Value : 0;
            }
        }

        public int ServerIdValue { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool IsReconciled { get; set; }
        public string UnreconciledUuid { get; set; }
        public int CompanyIdFK { get; set; }

        #endregion

        #region Constructors

        public Contact() { }

        /// <summary>
        /// Creates a new Contact with the given values.
        /// </summary>
        public Contact(int? serverId, int companyId, string firstName, string lastName, bool isReconciled, string unreconciledUuid)
        {
            ServerId = serverId.HasValue ? serverId.Value : 0;
            CompanyIdFK = companyId;
            FirstName = firstName;
            LastName = lastName;
            IsReconciled = isReconciled;
            UnreconciledUuid = unreconciledUuid;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Cached on first read and never cleared, so changing FirstName or LastName afterwards
        /// leaves FullName stale.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public string FullName
        {
            // A null name part formats as empty, e.g. FirstName null and LastName "Smith" gives "
            // Smith".
            get { return _FullName ?? (_FullName = string.Format("{0} {1}", FirstName, LastName)); }
        } private string _FullName;

        // Used by sorting functions
        public int CompareTo(object obj)
        {
            if (obj is Contact)
            {
                Contact otherContact = (Contact)obj;
                // Sorts by last name, then first name; a null LastName or FirstName on this
                // instance throws.
                int lastNameCompare = LastName.CompareTo(otherContact.LastName);
                if (lastNameCompare == 0)
                    return FirstName.CompareTo(otherContact.FirstName);
                else
                    return lastNameCompare;
            }
            else
                return 1;
        }

        /// <summary>
        /// Creates a new <see cref="MultiSelectItem"/> instance based on this contact.
        /// </summary>
        /// <param name="useServerId">
        /// If True, uses the <see cref="ServerId"/> as the string ID. 
        /// <para/>If false, uses the internal database <see cref="Id"/> as the string ID.
        /// </param>
        public MultiSelectItem ToMultiSelectItem(bool useServerId)
        {
            // Display text is "Last, First". ServerId.Value throws if useServerId is true and
            // there is no server id.
            return new MultiSelectItem(useServerId ? ServerId.Value.ToString() : Id.ToString(), string.Format("{0}, {1}", LastName, FirstName), false, false, MultiSelectItemType.Generic);
        }

        #endregion
    }
}
