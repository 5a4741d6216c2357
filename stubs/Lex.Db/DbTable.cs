// Stands in for Lex.Db's DbTable<T> and its index queries: the rows of one mapped type, loaded,
// saved and deleted by key, enumerated in key order, and queried through named indexes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lex.Db
{
    /// <summary>
    /// Every load gives new objects, so changing a loaded row changes nothing until it is saved.
    /// </summary>
    public sealed class DbTable<T> : IEnumerable<T> where T : class
    {
        private static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });

        private readonly TypeMap<T> map;
        private readonly TableFile file;

        internal DbTable(TypeMap<T> map, TableFile file)
        {
            this.map = map;
            this.file = file;
        }

        /// <summary>
        /// Null when no row has the key.
        /// </summary>
        public T LoadByKey<K>(K key)
        {
            var row = file.Row(key);
            return row == null ? null : Materialize(row);
        }

        /// <summary>
        /// The rows in the order of the keys given. A missing key is skipped, or gives null when
        /// yieldNotFound is set.
        /// </summary>
        public IEnumerable<T> LoadByKeys<K>(IEnumerable<K> keys, bool yieldNotFound = false)
        {
            var result = new List<T>();
            foreach (var key in keys)
            {
                var item = LoadByKey(key);
                if (item != null || yieldNotFound)
                {
                    result.Add(item);
                }
            }

            return result;
        }

        public T[] LoadAll()
        {
            return file.Rows().Select(Materialize).ToArray();
        }

        /// <summary>
        /// Inserts or replaces the row with the item's key; a generated key is written back to the
        /// item. Returns the key.
        /// </summary>
        public object Save(T item)
        {
            var row = new JObject();
            foreach (var member in map.Members)
            {
                var value = member.Get(item);
                row[member.Name] = value == null ? JValue.CreateNull() : JToken.FromObject(value, serializer);
            }

            var key = file.Save(map.KeyMember.Get(item), map.AutoGen, row, map.KeyMember.Name);
            map.KeyMember.Set(item, key);
            return key;
        }

        public bool DeleteByKey<K>(K key)
        {
            return file.Delete(key);
        }

        public int DeleteByKeys<K>(IEnumerable<K> keys)
        {
            return keys.Count(key => file.Delete(key));
        }

        public int Count()
        {
            return file.Count();
        }

        /// <summary>
        /// All rows by the index's values; narrow them with Where. The index name is matched
        /// without regard to case.
        /// </summary>
        public IndexQuery<T, I1> IndexQuery<I1>(string name)
        {
            return new IndexQuery<T, I1>(this, IndexOf(name, 1));
        }

        /// <summary>
        /// The rows whose index value equals the key, by the index's comparer.
        /// </summary>
        public IndexQuery<T, I1> IndexQueryByKey<I1>(string name, I1 key)
        {
            var index = IndexOf(name, 1);
            return new IndexQuery<T, I1>(this, index).Where(value => index.Comparers[0].Compare(value, key) == 0);
        }

        public IndexQuery<T, I1, I2> IndexQueryByKey<I1, I2>(string name, I1 key1, I2 key2)
        {
            return new IndexQuery<T, I1, I2>(this, IndexOf(name, 2), key1, key2);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return file.Rows().Select(Materialize).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private Index IndexOf(string name, int parts)
        {
            if (!map.Indexes.TryGetValue(name, out var index) || index.Parts.Length != parts)
            {
                throw new ArgumentException($"{typeof(T).Name} has no {parts}-part index named {name}.");
            }

            return index;
        }

        /// <summary>
        /// The rows whose index values pass the filter, ordered by those values, then by key.
        /// </summary>
        internal List<T> Query(Index index, Func<object[], bool> filter)
        {
            var matches = new List<KeyValuePair<object[], JObject>>();
            foreach (var row in file.Rows())
            {
                var values = index.Parts.Select(part => ValueOf(row, part)).ToArray();
                if (filter(values))
                {
                    matches.Add(new KeyValuePair<object[], JObject>(values, row));
                }
            }

            IOrderedEnumerable<KeyValuePair<object[], JObject>> ordered = null;
            for (var i = 0; i < index.Parts.Length; i++)
            {
                var part = i;
                ordered = ordered == null
                    ? matches.OrderBy(m => m.Key[part], Comparer<object>.Create(index.Comparers[part].Compare))
                    : ordered.ThenBy(m => m.Key[part], Comparer<object>.Create(index.Comparers[part].Compare));
            }

            return ordered.Select(m => Materialize(m.Value)).ToList();
        }

        private static object ValueOf(JObject row, Member member)
        {
            var token = row[member.Name];
            return token == null ? null : token.ToObject(member.Type, serializer);
        }

        private T Materialize(JObject row)
        {
            var item = (T)Activator.CreateInstance(typeof(T));
            foreach (var member in map.Members)
            {
                if (row[member.Name] != null)
                {
                    member.Set(item, ValueOf(row, member));
                }
            }

            return item;
        }
    }

    /// <summary>
    /// A query over a one-part index.
    /// </summary>
    public sealed class IndexQuery<T, I1> where T : class
    {
        private readonly DbTable<T> table;
        private readonly Index index;
        private readonly List<Func<I1, bool>> filters = new List<Func<I1, bool>>();

        internal IndexQuery(DbTable<T> table, Index index)
        {
            this.table = table;
            this.index = index;
        }

        /// <summary>
        /// The predicate sees the index value of each row, not the row.
        /// </summary>
        public IndexQuery<T, I1> Where(Func<I1, bool> predicate)
        {
            filters.Add(predicate);
            return this;
        }

        public List<T> ToList()
        {
            return table.Query(index, values => filters.All(f => f((I1)values[0])));
        }
    }

    /// <summary>
    /// A lookup of one key pair in a two-part index.
    /// </summary>
    public sealed class IndexQuery<T, I1, I2> where T : class
    {
        private readonly DbTable<T> table;
        private readonly Index index;
        private readonly I1 key1;
        private readonly I2 key2;

        internal IndexQuery(DbTable<T> table, Index index, I1 key1, I2 key2)
        {
            this.table = table;
            this.index = index;
            this.key1 = key1;
            this.key2 = key2;
        }

        public List<T> ToList()
        {
            return table.Query(index, values => index.Comparers[0].Compare(values[0], key1) == 0 && index.Comparers[1].Compare(values[1], key2) == 0);
        }
    }
}
