using System;

namespace BraraNor.Exceptions
{
    /// <summary>
    /// Thrown when a lookup that must find a record finds none.
    /// </summary>
    public class RecordNotFoundException : Exception
    {
        public RecordNotFoundException(string message) : base(message)
        {
        }
    }
}
