using Lex.Db;

namespace BraraNor.DataProvider
{
    /// <summary>
    /// The app database as a whole: wiped on logout, tidied by the legacy-data migration.
    /// </summary>
    public class AppDB
    {
        /// <summary>
        /// Folder of the database under the app's private folder (Lex.Db/GarnoTecLexDB).
        /// </summary>
        public const string DatabaseName = "GarnoTecLexDB";

        private static AppDB _Instance;
        public static AppDB Instance
        {
            get { return _Instance ?? (_Instance = new AppDB()); }
        }

        private AppDB()
        {
        }

        /// <summary>
        /// Deletes every table, so the next provider starts from an empty database.
        /// </summary>
        public void Purge()
        {
            using (var db = new DbInstance(DatabaseName))
            {
                db.Purge();
            }
        }

        /// <summary>
        /// Rewrites the table files so each keeps only its current rows, dropping the changes an
        /// older database piled up.
        /// </summary>
        public void Upgrade()
        {
            using (var db = new DbInstance(DatabaseName))
            {
                db.Compact();
            }
        }
    }
}
