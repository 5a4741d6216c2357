/*
 * Lists the entries of the support area, from help topics and contact options to app info and
 * preferences.
 */
namespace BraraNor.Model
{
    public enum SupportType
    {
        HELP_TOPIC,
        EMAIL_SUPPORT,
        CALL_SUPPORT,
        USER_RESOURCE,
        SAFETY_CARY,
        EMAIL_FEEDBACK,
        APP_INFO,
        SEND_FILES,
        ACCOUNT_PASSWORD_CHANGE,
        USER_PREFERENCES
    }
}
