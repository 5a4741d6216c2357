using System.Collections.Generic;

namespace BraraNor.DataProvider.Abstraction
{
    /// <summary>
    /// What every provider offers over its table.
    /// </summary>
    public interface IBaseProvider<T>
    {
        /// <summary>
        /// Null when no row has this id.
        /// </summary>
        T SelectById(int id);

        /// <summary>
        /// Rows in the order of the ids given; missing ids are skipped.
        /// </summary>
        IEnumerable<T> SelectById(int[] ids);

        IEnumerable<T> SelectAll();

        /// <summary>
        /// Inserts or updates the row and returns its id.
        /// </summary>
        int Save(T item);

        void DeleteById(int id);

        void DeleteById(int[] ids);

        int Count();
    }
}
