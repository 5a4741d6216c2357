namespace BraraNor.Model.Abstraction
{
    /// <summary>
    /// IModel - interface for base model
    /// </summary>
    public interface IModel
    {
        /// <summary>
        /// Local primary key shared by all models.
        /// </summary>
        int Id { get; set; }
    }
}
