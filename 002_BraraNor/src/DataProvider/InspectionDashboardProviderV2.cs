/*
 * Lex.Db provider for InspectionDashboardV2 records keyed by Id; it adds no queries of its own
 * beyond those in BaseProvider.
 */
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;

namespace BraraNor.DataProvider
{
    public class InspectionDashboardProviderV2 : BaseProvider<InspectionDashboardV2>, IInspectionDashboardProviderV2
    {
        public InspectionDashboardProviderV2()
        {
            LexInstance.Map<InspectionDashboardV2>().Automap(i => i.Id, true);
            LexInstance.Initialize();
        }
    }
}
