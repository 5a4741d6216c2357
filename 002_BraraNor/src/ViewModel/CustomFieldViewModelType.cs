/*
 * Lists four custom field kinds: date, lookup, numeric and text.
 */
namespace BraraNor.ViewModel
{
    public enum CustomFieldViewModelType
    {
        Date,
        Lookup,
        Numeric,
        Text,
    }
}
