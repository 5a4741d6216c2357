namespace BraraNor
{
    /// <summary>
    /// Event data that is a single value, such as the item a control had selected.
    /// </summary>
    public class EventArgs<T> : System.EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
