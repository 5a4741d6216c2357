/*
 * Declares methods that force landscape or portrait orientation, or clear the forced orientation.
 */
namespace BraraNor.Interfaces
{
    public interface IOrientationHandler
    {
        void ForceLandscape();
        void ForsePortrait();
        void ForseUnspecified();
    }
}
