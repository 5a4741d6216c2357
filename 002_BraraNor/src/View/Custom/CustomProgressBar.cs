/*
 * Adds a bindable BarColor to the Xamarin.Forms ProgressBar, and this class stores the value
 * without drawing anything with it.
 */
using System.Linq.Expressions;
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    public class CustomProgressBar : Xamarin.Forms.ProgressBar
    {
        /// <summary>
        /// The expression p =&gt; p.BarColor supplies the registered property name, so it must keep
        /// naming the wrapper below.
        /// </summary>
        public static readonly BindableProperty BarColorProperty =
                             BindableProperty.Create<CustomProgressBar, Color>(p => p.BarColor, default(Color));

        public Color BarColor
        {
            get { return (Color)GetValue(BarColorProperty); }
            set { SetValue(BarColorProperty, value); }
        }

        #region Constructors
        public CustomProgressBar()
        {
        }
        #endregion
    }
}
