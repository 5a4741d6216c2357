/*
 * Declares loading the user preference collection from a JSON file.
 */
using BraraNor.Model.UserPreferences;

namespace BraraNor.Services.Abstraction
{
    public interface IUserPreferenceService
    {
        UserPreferenceCollection GetUserPreferencesFromJsonFile();
    }
}
