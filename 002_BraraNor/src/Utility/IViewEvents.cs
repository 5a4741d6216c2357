/*
 * Declares one call that clears an item from a cache.
 */
namespace BraraNor.Utility
{
    public interface IViewEvents
    {
        void ClearFromCache();
    }
}
