/*
 * Defines data access for contacts over IBaseProvider for Contact. It adds server-id lookups,
 * lookups by company, a lookup by unreconciled UUID, queries for unreconciled contacts, and a map
 * keyed by nullable server id.
 */
using BraraNor.Model;
using BraraNor.ViewModel;
using System;
using System.Collections.Generic;

namespace BraraNor.DataProvider.Abstraction
{
    public interface IContactProvider : IBaseProvider<Contact>, IDisposable
    {
        int SelectUnreconciledContactsCount();
        Contact[] SelectUnreconciledContacts();
        /// <summary>
        /// SelectByServerId is overloaded: a single id yields one Contact, while an int array
        /// yields a Contact array.
        /// </summary>
        Contact SelectByServerId(int serverId);
        Contact SelectByUnreconciledUUID(string uuid);
        Contact[] SelectByServerId(int[] serverId);
        int[] SelectByServerIds(int[] serverId);
        Contact[] SelectByCompanyId(int companyId);
        int[] SelectContactIdsForCompany(int companyId);
        Dictionary<int?, int> SelectServerIdToLocalIdMappings();
    }
}
