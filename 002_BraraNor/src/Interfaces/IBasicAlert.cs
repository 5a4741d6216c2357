namespace BraraNor.Interfaces
{
    /// <summary>
    /// Platform alert service; it has no members yet.
    /// </summary>
    public interface IBasicAlert
    {
    }
}
