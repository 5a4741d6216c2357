/*
 * Lex.Db provider for Inspection records keyed by Id, adding queries that pick out inspections by
 * their Reconciled and Activated flags.
 */
using System.Linq;
using Lex.Db;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;

namespace BraraNor.DataProvider
{
    public sealed class InspectionProvider : BaseProvider<Inspection>, IInspectionProvider
    {
        public InspectionProvider()
        {
            LexInstance.Map<Inspection>().Automap(i => i.Id, true);
            LexInstance.Initialize();
        }

        public Inspection[] SelectUnreconciledInspections()
        {
            return Table.Where(i => !i.Reconciled || !i.Activated).ToArray<Inspection>();
        }

        /// <summary>
        /// Retrieves a count of all unreconciled inspections
        /// </summary>
        /// <returns>
        /// number of unreconciled inspections
        /// </returns>
        public int SelectCountUnreconciledInspections()
        {
            // This counts only rows with Reconciled false, so an inspection that is reconciled but
            // not activated appears in SelectUnreconciledInspections but not in this count.
            return Table.Where(i => !i.Reconciled).Count();
        }
    }
}
