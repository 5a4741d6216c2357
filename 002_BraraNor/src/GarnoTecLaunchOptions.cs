namespace BraraNor
{
    /// <summary>
    /// Why the app was started or brought forward: which page the root page opens first.
    /// </summary>
    public enum GarnoTecLaunchOptionsMode
    {
        NONE,
        NEW_ACTION_ITEM_ASSIGNED,
        QR_CODE
    }

    /// <summary>
    /// What the launch intent carried: the mode and the action item or QR category group it names.
    /// </summary>
    public class GarnoTecLaunchOptions
    {
        public GarnoTecLaunchOptionsMode Mode { get; set; }

        public int ActionItemID { get; set; }

        public int? QrCodeGroupId { get; set; }
    }
}
