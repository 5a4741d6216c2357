using System;
using System.Collections.Generic;
using BraraNor.DataProvider.Abstraction;
using Lex.Db;

namespace BraraNor.DataProvider
{
    /// <summary>
    /// Base of every provider: each provider object owns its own DbInstance on the app database,
    /// which the subclass maps and initializes in its constructor. Rows saved through one provider
    /// are seen by every other.
    /// </summary>
    public abstract class BaseProvider<T> : IBaseProvider<T>, IDisposable where T : class
    {
        protected BaseProvider()
        {
            LexInstance = new DbInstance(AppDB.DatabaseName);
        }

        public DbInstance LexInstance { get; }

        public DbTable<T> Table
        {
            get { return LexInstance.Table<T>(); }
        }

        /// <summary>
        /// Set once the provider is disposed; a disposed provider must be replaced, not reused.
        /// </summary>
        public bool disposedValue { get; private set; }

        public T SelectById(int id)
        {
            return Table.LoadByKey(id);
        }

        public IEnumerable<T> SelectById(int[] ids)
        {
            return Table.LoadByKeys(ids);
        }

        public IEnumerable<T> SelectAll()
        {
            return Table.LoadAll();
        }

        public int Save(T item)
        {
            return (int)Table.Save(item);
        }

        public void DeleteById(int id)
        {
            Table.DeleteByKey(id);
        }

        public void DeleteById(int[] ids)
        {
            Table.DeleteByKeys(ids);
        }

        public int Count()
        {
            return Table.Count();
        }

        public void Dispose()
        {
            if (!disposedValue)
            {
                LexInstance.Dispose();
                disposedValue = true;
            }
        }
    }
}
