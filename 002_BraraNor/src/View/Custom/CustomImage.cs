/*
 * Extends the Xamarin.Forms Image with a bindable QaIdentifier string that can be set directly,
 * bound or styled.
 */
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    public class CustomImage : Xamarin.Forms.Image
    {
        /// <summary>
        /// Registered with a null default, so an image that never sets it reports null.
        /// </summary>
        public static readonly BindableProperty QaIdentifierProperty =
                        BindableProperty.Create("QaIdentifier", typeof(string), typeof(CustomImage), null);

        public string QaIdentifier
        {
            get { return GetValue(QaIdentifierProperty) as string; }
            set { SetValue(QaIdentifierProperty, value); }
        }

        #region Constructors
        public CustomImage()
        {
        }
        #endregion
    }
}
