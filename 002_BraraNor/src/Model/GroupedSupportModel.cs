/*
 * Builds the support screen's rows as a list of titled groups. Each group is itself a list of
 * SupportModel rows, with its heading kept in supportGroupItemTitle. GetSupportItems rebuilds
 * every group on each call, so the sign-in state is read afresh each time the rows are requested.
 */
using System.Collections.Generic;
using System.Linq;
using BraraNor.Services;

namespace BraraNor.Model
{
    /// <summary>
    /// One titled group of rows on the support screen.
    /// </summary>
    public class GroupedSupportModel : List<SupportModel>
    {
        public string supportGroupItemTitle { get; set; }

        /// <summary>
        /// The support screen's rows, grouped as the screen shows them; Change Password only for a signed-in user.
        /// </summary>
        public static IEnumerable<GroupedSupportModel> GetSupportItems()
        {
            return new[]
            {
                Group("Help",
                    Item("Help Topics", "How to use the app", "help.png", SupportType.HELP_TOPIC),
                    Item("Safety Resources", "https://www.osha.gov/safety-management", "resources.png", SupportType.USER_RESOURCE)),
                Group("Contact Us",
                    Item("Send Feedback", "Tell us what you think", "feedback.png", SupportType.EMAIL_FEEDBACK),
                    Item("Report a Problem", "Send a problem report with the app's data", "report.png", SupportType.EMAIL_SUPPORT),
                    Item("Call Support", "Talk to the support team", "phone.png", SupportType.CALL_SUPPORT)),
                Group("Account",
                    Item("Change Password", "Change the password you log in with", "password.png", SupportType.ACCOUNT_PASSWORD_CHANGE),
                    Item("Preferences", "Notifications and other settings", "preferences.png", SupportType.USER_PREFERENCES)),
            };
        }

        private static GroupedSupportModel Group(string title, params SupportModel[] items)
        {
            var group = new GroupedSupportModel { supportGroupItemTitle = title };
            // Drops only the password row, and only while LoginService has no current account. The
            // Account group still keeps Preferences, so it never ends up empty.
            group.AddRange(items.Where(i => i.supportType != SupportType.ACCOUNT_PASSWORD_CHANGE || LoginService.Instance.CurrentAccount != null));
            return group;
        }

        private static SupportModel Item(string title, string subtitle, string image, SupportType type)
        {
            // Every row is built clickable. The screen tells rows apart by supportType, not by
            // title.
            return new SupportModel { supportItemTitle = title, supportItemSubTitle = subtitle, supportItemImage = image, isClickable = true, supportType = type };
        }
    }
}
