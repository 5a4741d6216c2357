/*
 * Exposes one lazily created instance whose async migration call upgrades the application database
 * through the shared AppDB instance.
 */
using System.Threading.Tasks;
using BraraNor.DataProvider;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;

namespace BraraNor.Services
{
    public class MigrationService
    {
        private static MigrationService _Instance;
        public static MigrationService Instance {
            get {
                return _Instance ?? (_Instance = new MigrationService());
            }
        }

        private MigrationService() {
            
        }

        /// <summary>
        /// No await is used, so Upgrade runs synchronously before the task is returned.
        /// </summary>
        public async Task MigrateLegacyDataAsync() {
            AppDB.Instance.Upgrade();
        }
    }
}
