/*
 * Adds a bindable BarTintColor to the Xamarin.Forms SearchBar, and this class stores it without
 * using it.
 */
using System.Linq.Expressions;
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    public class CustomSearchBar : Xamarin.Forms.SearchBar
    {
        /// <summary>
        /// The lambda supplies the registered property name, which must match the BarTintColor
        /// wrapper below.
        /// </summary>
        public static readonly BindableProperty BarTintColorProperty =
                             BindableProperty.Create<CustomSearchBar, Color>(p => p.BarTintColor, default(Color));
        public Color BarTintColor
        {
            get { return (Color)GetValue(BarTintColorProperty); }
            set { SetValue(BarTintColorProperty, value); }
        }
    }
}
