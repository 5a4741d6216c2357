/*
 * Wraps a company or a contact as a named item with its UnreconciledUuid and a type tag, which is
 * CONTRACTOR for companies and CONTACT for contacts.
 */
using Newtonsoft.Json;

namespace BraraNor.ServiceModel
{
    public class UnreconciledItem
    {
        public string name { get; set; }
        public string uuid { get; set; }
        public string type { get; set; }

        public UnreconciledItem(Model.Company company)
        {
            name = company.Name;
            uuid = company.UnreconciledUuid;
            type = "CONTRACTOR";
        }

        /// <summary>
        /// Joins first and last name with a space. A null part concatenates as empty, so FirstName
        /// Ana with a null LastName gives "Ana ".
        /// </summary>
        public UnreconciledItem(Model.Contact contact)
        {
            name = contact.FirstName + " " + contact.LastName;
            uuid = contact.UnreconciledUuid;
            type = "CONTACT";
        }
    }
}
