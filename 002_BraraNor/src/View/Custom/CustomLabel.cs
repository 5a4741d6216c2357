/*
 * Adds a bindable QaIdentifier string and a plain MaxLines number to the Xamarin.Forms Label, and
 * this class never reads either one.
 */
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    public class CustomLabel : Xamarin.Forms.Label
    {
        public static readonly BindableProperty QaIdentifierProperty =
                                  BindableProperty.Create("QaIdentifier", typeof(string), typeof(CustomLabel), null);

        public string QaIdentifier
        {
            get { return GetValue(QaIdentifierProperty) as string; }
            set { SetValue(QaIdentifierProperty, value); }
        }

        #region Properties
        /// <summary>
        /// This is a plain auto-property rather than a BindableProperty, so bindings can't target
        /// it, and it stays zero when unset.
        /// </summary>
        public int MaxLines { get; set; }
        #endregion

        #region Constructors
        public CustomLabel()
        {
        }
        #endregion
    }
}
