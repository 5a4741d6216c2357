/*
 * Adds a bindable QaIdentifier string to the Xamarin.Forms ViewCell.
 */
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    public class CustomViewCell : Xamarin.Forms.ViewCell
    {
        /// <summary>
        /// A cell that never sets QaIdentifier returns null, because the default is null and the
        /// getter uses as string.
        /// </summary>
        public static readonly BindableProperty QaIdentifierProperty =
                                  BindableProperty.Create("QaIdentifier", typeof(string), typeof(CustomLabel), null);

        public string QaIdentifier
        {
            get { return GetValue(QaIdentifierProperty) as string; }
            set { SetValue(QaIdentifierProperty, value); }
        }
    }
}
