/*
 * Defines data access for data dictionary values, fetched by category code and optionally narrowed
 * by inspection type code or value code, plus lookups by id list.
 */
using System;
using System.Collections.Generic;
using BraraNor.Model;

namespace BraraNor.DataProvider.Abstraction
{
    public interface IDataDictionaryValueProvider : IBaseProvider<DataDictionaryValue>, IDisposable
    {
        List<DataDictionaryValue> SelectBy(string categoryCode);
        /// <summary>
        /// searchEntireInspectionTypeHierarchy defaults to true when omitted.
        /// </summary>
        DataDictionaryValue[] SelectBy(string categoryCode, string inspectionTypeCode, bool searchEntireInspectionTypeHierarchy = true);
        /// <summary>
        /// checkNullInspTypeIfNoMatches defaults to true when omitted.
        /// </summary>
        DataDictionaryValue SelectBy(string valueCode, string categoryCode, string inspectionTypeCode, bool checkNullInspTypeIfNoMatches = true);
        int? SelectExactMatchId(string valueCode, string categoryCode, string inspectionTypeCode);
        List<DataDictionaryValue> SelectByIds(List<int> ids);
    }
}
