/*
 * Holds one observation's identifiers (its category, subcategory, optional contact and company)
 * together with its count and whether it was safe. All of them are set once in the constructor and
 * read-only after that.
 */
namespace BraraNor.ViewModel
{
    /// <summary>
    /// What the checklist totals need of one observation of the inspection.
    /// </summary>
    public class ChecklistObservationViewModel
    {
        public ChecklistObservationViewModel(int observationId, int parentCategoryId, int subCategoryId, int? contactId, int companyId, int count, bool safe)
        {
            ObservationId = observationId;
            ParentCategoryId = parentCategoryId;
            SubCategoryId = subCategoryId;
            ContactId = contactId;
            CompanyId = companyId;
            Count = count;
            Safe = safe;
        }

        public int ObservationId { get; }

        public int ParentCategoryId { get; }

        public int SubCategoryId { get; }

        /// <summary>
        /// Null when the observation names no contact.
        /// </summary>
        public int? ContactId { get; }

        public int CompanyId { get; }

        public int Count { get; }

        public bool Safe { get; }
    }
}
