namespace BraraNor.Model
{
    /// <summary>
    /// Base of every entity kept in the local database.
    /// </summary>
    public abstract class Model
    {
    }
}
