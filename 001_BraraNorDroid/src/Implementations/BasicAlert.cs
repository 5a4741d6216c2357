/*
 * Android type for IBasicAlert, with no members of its own.
 */
using BraraNor.Interfaces;

namespace BraraNor.Droid.Implementations
{
    public class BasicAlert : IBasicAlert
    {
    }
}
