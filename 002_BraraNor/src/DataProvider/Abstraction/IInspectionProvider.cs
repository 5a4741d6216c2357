/*
 * Defines data access for inspections, adding a count and a list of the inspections that are not
 * yet reconciled.
 */
using BraraNor.Model;
using System;

namespace BraraNor.DataProvider.Abstraction
{
    public interface IInspectionProvider : IBaseProvider<Inspection>, IDisposable
    {
        int SelectCountUnreconciledInspections();
        Inspection[] SelectUnreconciledInspections();
    }
}
