/*
 * Lists four modes that either select or associate contractors or contacts.
 */
namespace BraraNor.ViewModel
{
    public enum ContractorSelectMode
    {
        CONTRACTOR_SELECT,
        CONTRACTOR_ASSOCIATE,
        CONTACT_SELECT,
        CONTACT_ASSOCIATE
    }
}
