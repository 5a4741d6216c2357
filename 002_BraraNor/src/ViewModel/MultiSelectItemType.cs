/*
 * Lists three kinds of multi-select item: generic, company and contact.
 */
namespace BraraNor.ViewModel
{
    public enum MultiSelectItemType
    {
        Generic,
        Company,
        Contact
    }
}
