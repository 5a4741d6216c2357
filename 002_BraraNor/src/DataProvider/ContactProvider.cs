/*
 * Queries locally stored Contact records: lookups by server id, by unreconciled UUID and by owning
 * company, plus a server-id-to-local-id map. The constructor maps Contact with Id as key and an
 * index on ServerIdValue, which every server-id lookup queries. Those lookups ignore index values
 * of 0 or below, so a non-positive server id never matches.
 */
using System.Collections.Generic;
using System.Linq;
using BraraNor.DataProvider.Abstraction;
using BraraNor.DataProvider.ResultSets;
using BraraNor.Exceptions;
using BraraNor.Model;
using Lex.Db;


namespace BraraNor.DataProvider
{
    public sealed class ContactProvider : BaseProvider<Contact>, IContactProvider
    {
        private readonly string idxServerIdValue = "ServerIdValue";

        public ContactProvider()
        {
            LexInstance.Map<Contact>().Automap(i => i.Id, true).WithIndex(idxServerIdValue, i => i.ServerIdValue);
            LexInstance.Initialize();
        }

        public int SelectUnreconciledContactsCount()
        {
            // Same unreconciled rule as for companies: IsReconciled false and a non-empty
            // UnreconciledUuid.
            return Table.Where(c => !c.IsReconciled && !string.IsNullOrEmpty(c.UnreconciledUuid)).Count();
        }

        public Contact[] SelectUnreconciledContacts()
        {
            return Table.Where(c => !c.IsReconciled && !string.IsNullOrEmpty(c.UnreconciledUuid)).ToArray();
        }

        public Contact SelectByServerId(int serverId)
        {
            var result = Table.IndexQuery<int>(idxServerIdValue).Where(i => i > 0 && i.Equals(serverId)).ToList();
            // Returns the first match, or null when none is found.
            if (result != null && result.Count > 0)
            {
                return result[0];
            }
            return null;
        }

        public Contact SelectByUnreconciledUUID(string uuid)
        {
            // Exact, case-sensitive comparison. With several matches the first is returned; with
            // none a RecordNotFoundException is thrown, so callers must handle that instead of
            // checking for null.
            var matches = Table.Where(c => c.UnreconciledUuid != null && c.UnreconciledUuid.Equals(uuid)).ToArray();
            if (matches.Length == 0)
                throw new RecordNotFoundException("No contact found with UUID: " + uuid);
            return matches[0];
        }

        public Contact[] SelectByServerId(int[] serverId)
        {
            return Table.IndexQuery<int>(idxServerIdValue).Where(i => i > 0 && serverId.Contains(i)).ToList().ToArray();
        }

        public int[] SelectByServerIds(int[] serverId)
        {
            // Same filter as the array overload above, but returns local Ids instead of records.
            return Table.IndexQuery<int>(idxServerIdValue).Where(i => i > 0 && serverId.Contains(i)).ToList().Select(x => x.Id).ToArray();
        }

        public Contact[] SelectByCompanyId(int companyId)
        {
            // All contacts whose CompanyIdFK equals companyId; an empty array if there are none.
            return Table.Where(c => c.CompanyIdFK.Equals(companyId)).ToArray();
        }

        public int[] SelectContactIdsForCompany(int companyId)
        {
            return Table.Where(c => c.CompanyIdFK.Equals(companyId)).Select(c => c.Id).ToArray();
        }

        public Dictionary<int?, int> SelectServerIdToLocalIdMappings()
        {
            // Only contacts with a ServerId are included; ToDictionary throws if two share one.
            return Table
                .Where(c => c.ServerId.HasValue)
                .ToDictionary(c => c.ServerId, c => c.Id);
        }
    }
}
