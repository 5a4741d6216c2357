namespace BraraNor.ViewModel
{
    /// <summary>
    /// One photo of an observation or open issue as the photo controls show it: its stored Id (none
    /// until it is saved), the bytes shown as its preview, and whether it is the corrected photo.
    /// </summary>
    public class PhotoViewModel : BaseViewModel
    {
        public int? Id { get; set; }

        public byte[] PreviewBytes { get; set; }

        public bool Corrected { get; set; }

        /// <summary>
        /// Name of the full-size photo file in the photo folder, once it has one; the annotation's
        /// edit file is named after it.
        /// </summary>
        public string FileNameFullRes { get; set; }
    }
}
