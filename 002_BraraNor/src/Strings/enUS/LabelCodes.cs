/*
 * Holds the app's fixed US English interface texts as compile-time string constants in one static
 * class under a locale-named namespace, so callers refer to a text by member name instead of
 * repeating the literal.
 */
namespace BraraNor.Strings.enUS
{
    /// <summary>
    /// Fixed US English texts shown by the app where no zone label applies.
    /// </summary>
    public static class LabelCodes
    {
        /// <summary>
        /// Members are kept in alphabetical order by name. Because they are const, each value is
        /// copied into the calling code at build time, so an edited text only shows up in code
        /// rebuilt against this class.
        /// </summary>
        public const string AddNew = "Add New";
        public const string Alert = "Alert";
        public const string Call = "Call";
        public const string CallSupport = "Call Support";
        public const string Cancel = "Cancel";
        public const string Close = "Close";
        public const string GoToSettings = "Go to Settings";
        public const string InvalidValue = "The value entered is not valid.";
        /// <summary>
        /// Reads as a yes/no question, so whatever shows it needs answer choices alongside it.
        /// </summary>
        public const string LifeThreatConfirmMessage = "This severity marks a life-threatening hazard. Do you want to continue?";
        public const string LoginNeedHelp = "Need help signing in?";
        public const string No = "No";
        public const string Okay = "Okay";
        public const string OpenIssuesSyncLocalNotificationFailTitle = "Open issues could not be downloaded";
        public const string OpenIssuesSyncLocalNotificationSuccessMessage = "Your open issues are up to date.";
        public const string OpenIssuesSyncLocalNotificationSuccessTitle = "Open issues downloaded";
        /// <summary>
        /// Tells the user how to recover, by pointing them to Settings, rather than only stating
        /// the problem.
        /// </summary>
        public const string PhonePermissionsRequired = "Calling needs the phone permission. Turn it on in Settings.";
        public const string PleaseCompleteAllRequiredFields = "Please complete all required fields.";
        public const string Preferences = "Preferences";
        public const string RecoveringWorkMessage = "Recovering your unsaved work...";
        public const string RequiredFields = "Required Fields";
        public const string SsoChangePasswordWarningBody = "You sign in through your company's single sign-on. Change your password with your company's identity provider.";
        public const string SsoChangePasswordWarningTitle = "Change Password";
        public const string UnsynchedJhaHeader = "Not Synced";
        public const string Yes = "Yes";
    }
}
