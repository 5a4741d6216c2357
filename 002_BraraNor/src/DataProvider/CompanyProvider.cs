/*
 * Queries the locally stored Company records, mostly to link them to server-side ids and to find
 * the ones not yet reconciled. The constructor maps Company with Id as key and an index on
 * ServerIdValue, which the server-id lookups query.
 */
using System.Collections.Generic;
using System.Linq;
using BraraNor.DataProvider.Abstraction;
using BraraNor.DataProvider.ResultSets;
using BraraNor.Model;
using Lex.Db;

namespace BraraNor.DataProvider
{
    public sealed class CompanyProvider : BaseProvider<Company>, ICompanyProvider
    {
        private const string idxServerIdValue = "ServerIdValue";

        public CompanyProvider()
        {
            LexInstance.Map<Company>().Automap(i => i.Id, true).WithIndex(idxServerIdValue, i => i.ServerIdValue);
            LexInstance.Initialize();
        }
        public Company[] SelectByIdOrderedByName(int[] idArray)
        {
            // Results are sorted by Name, whatever the order of idArray.
            return Table.LoadByKeys(idArray).OrderBy(c => c.Name).ToArray();
        }

        public int SelectUnreconciledCompaniesCount()
        {
            // A company counts as unreconciled only if IsReconciled is false and it has a
            // non-empty UnreconciledUuid.
            return Table.Where(c => !c.IsReconciled && !string.IsNullOrEmpty(c.UnreconciledUuid)).Count();
        }

        public Company[] SelectUnreconciledCompanies()
        {
            return Table.Where(c => !c.IsReconciled && !string.IsNullOrEmpty(c.UnreconciledUuid)).ToArray();
        }

        public Company[] SelectByServerId(int[] serverId)
        {
            // Index values of 0 or below never match, even if serverId contains them.
            return Table.IndexQuery<int>(idxServerIdValue).Where(i => i > 0 && serverId.Contains(i)).ToList().ToArray();
        }

        public int[] SelectByServerIds(int[] serverId)
        {
            return Table.IndexQuery<int>(idxServerIdValue).Where(i => i > 0 && serverId.Contains(i)).ToList().Select(x => x.Id).ToArray();
        }

        public Dictionary<int?, int> SelectServerIdToLocalIdMappings()
        {
            // Only companies with a ServerId are included; ToDictionary throws if two share one.
            return Table
                .Where(c => c.ServerId.HasValue)
                .ToDictionary(c => c.ServerId, c => c.Id);
        }
    }
}
