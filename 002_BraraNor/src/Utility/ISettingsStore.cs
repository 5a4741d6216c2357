/*
 * Declares settings storage keyed by string, holding string values and nullable bool values, plus
 * an existence check and a call that opens a settings page.
 */
namespace BraraNor.Utility
{
    public interface ISettingsStore
    {
        void SetValueForKey(string settingsKey, string settingsValue);
        string GetValueForKey(string settingsKey);
        void LaunchSettingsPage();
        void SetBoolValueForKey(string key, bool? boolValue);
        bool? GetBoolValueForKey(string key);
        bool SettingExists(string key);
    }
}
