namespace BraraNor.ViewModel
{
    /// <summary>
    /// How the checklist list is reached.
    /// </summary>
    public enum ChecklistMode
    {
        InspectionType,
        /// <summary>
        /// QrCode means the list comes from a scanned code.
        /// </summary>
        QrCode,
        /// <summary>
        /// Totals are counted per parent category: each group is a parent category of the
        /// inspection type (or the one found by a search) and its items are the subcategories.
        /// </summary>
        Observation,
    }
}
