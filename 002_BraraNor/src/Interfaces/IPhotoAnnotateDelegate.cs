/*
 * Callback interface whose UpdatePhoto takes the event-handler pair of sender and
 * EditPhotoEventArgs.
 */
using BraraNor.ViewModel;

namespace BraraNor.Interfaces
{
    public interface IPhotoAnnotateDelegate
    {
        void UpdatePhoto(object sender, EditPhotoEventArgs e);
    }
}
