/*
 * Defines data access for unsafe details, adding a lookup by observation id that returns a
 * nullable id.
 */
using BraraNor.Model;
using System;

namespace BraraNor.DataProvider.Abstraction
{
    public interface IUnsafeDetailsProvider : IBaseProvider<UnsafeDetails>, IDisposable
    {
        int? SelectUnsafeDetailsIdByObservationId(int observationId);
    }
}
