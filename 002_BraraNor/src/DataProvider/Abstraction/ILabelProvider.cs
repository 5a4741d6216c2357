/*
 * Defines data access for labels, adding a lookup by label code within an optional inspection type
 * code.
 */
using BraraNor.Model;
using System;

namespace BraraNor.DataProvider.Abstraction
{
    public interface ILabelProvider : IBaseProvider<Label>, IDisposable
    {
        /// <summary>
        /// InspectionTypeCode defaults to null when the caller omits it.
        /// </summary>
        Label SelectLabelByCodeForInspectionTypeCode(string Code, string InspectionTypeCode = null);
    }
}
