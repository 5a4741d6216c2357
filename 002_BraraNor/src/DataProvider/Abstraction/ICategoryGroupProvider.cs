using System;
using BraraNor.Model;

namespace BraraNor.DataProvider.Abstraction
{
    /// <summary>
    /// QR code category groups, by QR code number.
    /// </summary>
    public interface ICategoryGroupProvider : IBaseProvider<CategoryGroup>, IDisposable
    {
    }
}
