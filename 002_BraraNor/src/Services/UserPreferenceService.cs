using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using BraraNor.Model.UserPreferences;
using BraraNor.Services.Abstraction;

namespace BraraNor.Services
{
    /// <summary>
    /// The preferences the user can set, with their defaults, as shipped in the app.
    /// </summary>
    public class UserPreferenceService : IUserPreferenceService
    {
        public UserPreferenceCollection GetUserPreferencesFromJsonFile()
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("BraraNor.Resources.UserPreferences.json"))
            using (var reader = new StreamReader(stream))
            {
                return JsonConvert.DeserializeObject<UserPreferenceCollection>(reader.ReadToEnd());
            }
        }
    }
}
