/*
 * Holds a settable User object and declares a call that clears the stored credentials.
 */
using BraraNor.Model;

namespace BraraNor.Utility
{
    public interface ISecureStore
    {
        User User { get; set; }

        void ClearCredentials();
    }
}
