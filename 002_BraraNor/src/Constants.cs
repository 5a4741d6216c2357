/*
 * Holds the app's fixed colours as static readonly values. They are built once from hex strings
 * when the class is first used and then shared by every page and control that reads them.
 */
using Xamarin.Forms;

namespace BraraNor
{
    /// <summary>
    /// The theme colours pages and controls use.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// LabelColor and ButtonCancelTextColor are built from the same hex text, but they are
        /// separate fields, so changing one leaves the other as it is.
        /// </summary>
        public static readonly Color LabelColor = Color.FromHex("#333333");
        public static readonly Color ErrorTextColor = Color.FromHex("#C62828");
        public static readonly Color ButtonPrimaryBgColor = Color.FromHex("#1565C0");
        public static readonly Color ButtonPrimaryTextColor = Color.White;
        public static readonly Color ButtonCancelBgColor = Color.FromHex("#E0E0E0");
        public static readonly Color ButtonCancelTextColor = Color.FromHex("#333333");
        public static readonly Color NavigationMenuBgColor = Color.FromHex("#0D47A1");
        public static readonly Color NavigationMenuTextColor = Color.White;
        /// <summary>
        /// Unlike the six-digit values, this eight-digit string includes an alpha byte, which
        /// Color.FromHex reads first.
        /// </summary>
        public static readonly Color PopupBackgroundColor = Color.FromHex("#80000000");
        public static readonly Color SimpleItemSelectPopupBackgroundColor = Color.White;
        public static readonly Color PredictiveGreen = Color.FromHex("#2E7D32");
    }
}
