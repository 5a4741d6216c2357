/*
 * Lists three photo option modes: take a new photo, edit an existing one, or view only.
 */
namespace BraraNor.ViewModel
{
    public enum PhotoOptionsViewModelMode
    {
        TakeNewPhoto,
        EditExisting,
        ViewOnly
    }
}
