/*
 * Caches data-dictionary values looked up by value, category and inspection type codes. The cache
 * holds them through weak references, so the garbage collector may reclaim them. Get builds a
 * composite key and reuses a live cached target. Otherwise it queries the provider passed in and
 * stores any non-null result. ClearCache drops every entry.
 */
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using System;
using System.Collections.Generic;

namespace BraraNor.Services
{
    public class DataDictionaryValueService
    {
        private static DataDictionaryValueService _Instance;
        private DataDictionaryValueService() {
            Cache = new Dictionary<string, WeakReference>();
        }
        public static DataDictionaryValueService Instance => _Instance ?? (_Instance = new DataDictionaryValueService());
        private Dictionary<string, WeakReference> Cache { get; set;  }

        public DataDictionaryValue Get(string valueCode, string categoryCode, string inspectionTypeCode, IDataDictionaryValueProvider db)
        {
            // A null code and an empty code give the same key; for example, "A", null and "T"
            // become "A||T".
            string key = $@"{valueCode ?? string.Empty}|{categoryCode ?? string.Empty}|{inspectionTypeCode ?? string.Empty}";
            DataDictionaryValue result = null;
            if (Cache.ContainsKey(key))
            {
                // The target was collected, so the value is queried again and put back into the
                // existing entry.
                if (Cache[key].Target == null)
                {
                    result = db.SelectBy(valueCode, categoryCode, inspectionTypeCode, true);
                    if (result != null)
                    {
                        Cache[key].Target = result;
                    }
                }
                else
                {
                    result = Cache[key].Target as DataDictionaryValue;
                }
            }
            else
            {
                result = db.SelectBy(valueCode, categoryCode, inspectionTypeCode, true);
                // A value that is not found is never cached, so repeated misses query the provider
                // every time.
                if (result != null)
                {
                    Cache.Add(key, new WeakReference(result));
                }
            }
            return result;
        }

        public void ClearCache()
        {
            Cache.Clear();
        }

    }
}
