/*
 * Exception type that carries only a message.
 */
using System;

namespace BraraNor.Model.Exceptions
{
    public class DataModelException : Exception
    {
        public DataModelException(string message) : base(message)
        {
        }
    }
}
