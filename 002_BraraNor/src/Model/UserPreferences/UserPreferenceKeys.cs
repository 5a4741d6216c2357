/*
 * Holds the string keys for the notification preferences on issue sync completion and failure.
 */
namespace BraraNor.Model.UserPreferences
{
    public static class UserPreferenceKeys
    {
        public const string NotificationIssueSyncCompleted = "NotificationIssueSyncCompleted";

        public const string NotificationIssueSyncFailed = "NotificationIssueSyncFailed";
    }
}
