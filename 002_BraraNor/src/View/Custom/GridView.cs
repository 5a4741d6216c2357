/*
 * Defines a bindable, item-templated grid control that a platform renderer draws. All layout
 * inputs are bindable properties with defaults, and selection flows back out through an event that
 * the renderer raises. The view itself does no layout and creates no items; it only stores values
 * set in code or through bindings and relays selection.
 */
using System;
using System.Collections;
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    /// <summary>
    /// Grid of cells made from ItemTemplate, one per item of ItemsSource, each ItemWidth by ItemHeight.
    /// The renderer reports a tapped item through InvokeItemSelectedEvent.
    /// </summary>
    public class GridView : Xamarin.Forms.View
    {
        /// <summary>
        /// Each property is registered with a default. The source and template default to null, the
        /// sizes and spacings to 0.0, and Padding to an all-zero Thickness, so a grid whose sizes
        /// are never set reports 0 for them.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(GridView), null);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(GridView), null);

        public static readonly BindableProperty ItemWidthProperty =
            BindableProperty.Create(nameof(ItemWidth), typeof(double), typeof(GridView), 0.0);

        public static readonly BindableProperty ItemHeightProperty =
            BindableProperty.Create(nameof(ItemHeight), typeof(double), typeof(GridView), 0.0);

        public static readonly BindableProperty PaddingProperty =
            BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(GridView), default(Thickness));

        public static readonly BindableProperty RowSpacingProperty =
            BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(GridView), 0.0);

        public static readonly BindableProperty ColumnSpacingProperty =
            BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(GridView), 0.0);

        /// <summary>
        /// Handlers receive the item passed to InvokeItemSelectedEvent, wrapped in
        /// EventArgs&lt;object&gt;, along with whatever sender the caller supplied.
        /// </summary>
        public event EventHandler<EventArgs<object>> ItemSelected;

        /// <summary>
        /// This is public so code outside the view can raise the event. With no handlers attached,
        /// the null-conditional call does nothing.
        /// </summary>
        public void InvokeItemSelectedEvent(object sender, object item) => ItemSelected?.Invoke(sender, new EventArgs<object>(item));

        public IEnumerable ItemsSource
        {
            // Each getter casts the stored object back to its declared type. The casts hold
            // because every property was registered with that same type.
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public double ItemWidth
        {
            get => (double)GetValue(ItemWidthProperty);
            set => SetValue(ItemWidthProperty, value);
        }

        public double ItemHeight
        {
            get => (double)GetValue(ItemHeightProperty);
            set => SetValue(ItemHeightProperty, value);
        }

        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        public double RowSpacing
        {
            get => (double)GetValue(RowSpacingProperty);
            set => SetValue(RowSpacingProperty, value);
        }

        public double ColumnSpacing
        {
            get => (double)GetValue(ColumnSpacingProperty);
            set => SetValue(ColumnSpacingProperty, value);
        }
    }
}
