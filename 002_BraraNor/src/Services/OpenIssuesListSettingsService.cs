/*
 * Keeps one open-issue list settings record in memory, loading it from the settings provider on
 * first read and creating and saving a default record when the store is empty; ClearCache makes
 * the next read reload it.
 */
using System;
using System.Linq;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;

namespace BraraNor.Services
{
    public class OpenIssuesListSettingsService
    {
        private static OpenIssuesListSettingsService _Instance;

        private OpenIssueListSettings _Settings;
        public static OpenIssuesListSettingsService Instance {
            get {
                return _Instance ?? (_Instance = new OpenIssuesListSettingsService());
            }
        }

        private OpenIssuesListSettingsService() {
            
        }

        public OpenIssueListSettings Settings
        {
            get
            {
                if(_Settings == null)
                {
                    using(var openIssueListSettingsProvider = ServiceLocator.Current.Get<IOpenIssueListSettingsProvider>(true))
                    {
                        var settings = openIssueListSettingsProvider.SelectAll();

                        // With several stored rows only the first returned is used; with none, a
                        // new record is saved and the id returned by Save is stored on it.
                        if(settings.Count() > 0)
                        {
                            _Settings = settings.First();
                        }
                        else
                        {
                            _Settings = new OpenIssueListSettings();
                            _Settings.Id = openIssueListSettingsProvider.Save(_Settings);
                        }

                    }
                }
                return _Settings;
            }
        }

        /// <summary>
        /// Only drops the cached reference; nothing is written back to the provider.
        /// </summary>
        public void ClearCache() {
            _Settings = null;
        }
    }
}
