/*
 * Defines data access for corrected details, adding a lookup by unsafe-details id that returns a
 * nullable id.
 */
using System;
using BraraNor.Model;

namespace BraraNor.DataProvider.Abstraction
{
    public interface ICorrectedDetailsProvider : IBaseProvider<CorrectedDetails>, IDisposable
    {
        int? SelectCorrectedDetailsIdByUnsafeDetailsId(int unsafeDetailsId);
    }
}
