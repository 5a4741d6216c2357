using System;
using BraraNor.Model;

namespace BraraNor.DataProvider.Abstraction
{
    /// <summary>
    /// Weekly and monthly inspection counts per inspection type, as last downloaded.
    /// </summary>
    public interface IInspectionDashboardProviderV2 : IBaseProvider<InspectionDashboardV2>, IDisposable
    {
    }
}
