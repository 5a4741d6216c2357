/*
 * Exception carrying a caller-supplied message, with no extra state.
 */
using System;

namespace BraraNor.Services.Exceptions
{
    public class SsoUserInfoFetchException : Exception
    {
        public SsoUserInfoFetchException(String message)
            : base(message)
        {
        }
    }
}
