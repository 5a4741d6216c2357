/*
 * Exception built from a failed service response, using its message followed by any details,
 * separated by newlines.
 */
using BraraNor.ServiceModel;
using System;

namespace BraraNor.Services.Exceptions
{
    public class SyncException : Exception
    {
        public SyncException(BaseWebServiceResponse webServiceResponse) : base(webServiceResponse.MessageAndDetails)
        {
        }
    }
}
