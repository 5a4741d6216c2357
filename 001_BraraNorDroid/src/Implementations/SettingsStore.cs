/*
 * Stores string and nullable bool settings and opens this app's system details page. Every method
 * opens the preferences again, and each write commits before returning, so a value set is visible
 * to the next read.
 */
using Android.Content;
using Android.Net;
using BraraNor.Utility;

[assembly: Xamarin.Forms.Dependency(typeof(BraraNor.Droid.Implementations.SettingsStore))]
namespace BraraNor.Droid.Implementations
{
    /// <summary>
    /// Wraps the private SharedPreferences file "BraraNorXam".
    /// </summary>
    public class SettingsStore : ISettingsStore
    {
        public void SetValueForKey(string settingsKey, string settingsValue)
        {
            using (var preferences = GetPrefs())
            {
                using (var editor = preferences.Edit())
                {
                    editor.PutString(settingsKey, settingsValue);
                    // Commit writes to storage synchronously instead of queuing the write.
                    editor.Commit();
                }
            }
        }


        public string GetValueForKey(string settingsKey)
        {
            using (var preferences = GetPrefs())
            {
                // A missing key returns an empty string, the same as a stored empty value;
                // SettingExists tells them apart.
                return preferences.GetString(settingsKey, string.Empty);
            }
        }

        public void LaunchSettingsPage()
        {
            // Opens the system app-info screen for this package; NewTask lets the intent start its
            // activity as a new task.
            var intent = new Intent("android.settings.APPLICATION_DETAILS_SETTINGS",
                Uri.FromParts("package", Android.App.Application.Context.PackageName, null));
            intent.AddFlags(ActivityFlags.NewTask);
            MainActivity.Instance.StartActivity(intent);
        }

        public void SetBoolValueForKey(string key, bool? boolValue)
        {
            using (var prefs = GetPrefs())
            {
                using (var editor = prefs.Edit())
                {
                    // A null value removes the key, so GetBoolValueForKey then returns null rather
                    // than false.
                    if (boolValue.HasValue)
                    {
                        editor.PutBoolean(key, boolValue.Value);
                    }
                    else
                    {
                        editor.Remove(key);
                    }

                    editor.Commit();
                }
            }
        }

        private ISharedPreferences GetPrefs()
        {
            return Android.App.Application.Context.GetSharedPreferences("BraraNorXam", FileCreationMode.Private);
        }


        public bool SettingExists(string key)
        {
            using (var prefs = GetPrefs())
            {
                return prefs.Contains(key);
            }
        }

        public bool? GetBoolValueForKey(string key)
        {
            using (var prefs = GetPrefs())
            {
                // The Contains check keeps "never set" apart from false. Example: an unset key
                // returns null, and a key stored as false returns false.
                return prefs.Contains(key) ? prefs.GetBoolean(key, false) : (bool?)null;
            }
        }
    }
}
