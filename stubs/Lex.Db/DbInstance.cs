// Stands in for Lex.Db's DbInstance: one database, a folder under the app's private folder
// (<Personal>/Lex.Db/<name>), whose tables are mapped with Map<T>() and opened by Initialize().
using System;
using System.Collections.Generic;
using System.IO;

namespace Lex.Db
{
    /// <summary>
    /// A database folder. Types are mapped first, then Initialize opens their tables; Map after
    /// Initialize is refused, as is a second Initialize. Several instances may share one folder:
    /// they all see the same rows.
    /// </summary>
    public class DbInstance : IDisposable
    {
        private readonly string folder;
        private readonly Dictionary<Type, TypeMap> maps = new Dictionary<Type, TypeMap>();
        private readonly Dictionary<Type, object> tables = new Dictionary<Type, object>();
        private bool initialized;

        public DbInstance(string path)
        {
            folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "Lex.Db", path);
        }

        /// <summary>
        /// The same map is returned on every call for one type, so a mapping can be built up over
        /// several calls.
        /// </summary>
        public TypeMap<T> Map<T>() where T : class
        {
            if (initialized)
            {
                throw new InvalidOperationException("The database is already initialized.");
            }

            if (!maps.TryGetValue(typeof(T), out var map))
            {
                maps[typeof(T)] = map = new TypeMap<T>();
            }

            return (TypeMap<T>)map;
        }

        public void Initialize()
        {
            if (initialized)
            {
                throw new InvalidOperationException("The database is already initialized.");
            }

            foreach (var map in maps.Values)
            {
                if (map.KeyMember == null)
                {
                    throw new InvalidOperationException($"{map.Type.Name} has no key: call Automap first.");
                }
            }

            Directory.CreateDirectory(folder);
            initialized = true;
        }

        public DbTable<T> Table<T>() where T : class
        {
            if (!initialized || !maps.TryGetValue(typeof(T), out var map))
            {
                throw new InvalidOperationException($"{typeof(T).Name} is not mapped in an initialized database.");
            }

            if (!tables.TryGetValue(typeof(T), out var table))
            {
                tables[typeof(T)] = table = new DbTable<T>((TypeMap<T>)map, TableFile.Open(Path.Combine(folder, typeof(T).Name + ".json"), map.KeyMember.Type));
            }

            return (DbTable<T>)table;
        }

        /// <summary>
        /// Deletes every table of the database folder, mapped here or not.
        /// </summary>
        public void Purge()
        {
            TableFile.Purge(folder);
        }

        /// <summary>
        /// Rewrites every table file of the folder to hold only its current rows.
        /// </summary>
        public void Compact()
        {
            TableFile.Compact(folder);
        }

        public void Dispose()
        {
            tables.Clear();
        }
    }
}
