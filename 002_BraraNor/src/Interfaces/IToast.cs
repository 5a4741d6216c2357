/*
 * Declares one method that shows a toast with the given message.
 */
namespace BraraNor.Interfaces
{
    public interface IToast
    {
        void ShowToast(string message);
    }
}
