/*
 * Declares the pair of methods that hide and show the status bar.
 */
namespace BraraNor.Interfaces
{
    public interface IStatusBar
    {
        void HideStatusBar();
        void ShowStatusBar();
    }
}
