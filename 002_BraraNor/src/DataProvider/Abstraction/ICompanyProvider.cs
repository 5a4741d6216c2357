/*
 * Defines data access for companies over IBaseProvider for Company. It adds lookups by local id
 * ordered by name, lookups by server id, queries for unreconciled companies, and a map keyed by
 * nullable server id.
 */
using System;
using System.Collections.Generic;
using BraraNor.Model;

namespace BraraNor.DataProvider.Abstraction
{
    public interface ICompanyProvider : IBaseProvider<Company>, IDisposable
    {
        Company[] SelectByIdOrderedByName(int[] idArray);
        int SelectUnreconciledCompaniesCount();
        Company[] SelectUnreconciledCompanies();
        Company[] SelectByServerId(int[] serverId);
        /// <summary>
        /// Unlike SelectByServerId, which returns full Company objects, this returns only int ids
        /// for the given server ids.
        /// </summary>
        int[] SelectByServerIds(int[] serverId);
        Dictionary<int?, int> SelectServerIdToLocalIdMappings();
    }
}
