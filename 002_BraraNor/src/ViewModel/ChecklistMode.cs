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
    }
}
