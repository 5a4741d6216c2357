/*
 * Result of a service call; OK through ServerError take 0 to 3, and Unknown is pinned to -1.
 */
namespace BraraNor.ServiceModel
{
    public enum ResponseStatus
    {
        OK,
        BadAuth,
        ValidationError,
        ServerError,
        Unknown = -1,
    }
}
