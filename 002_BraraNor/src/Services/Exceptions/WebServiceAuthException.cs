/*
 * Exception for a bad-auth service response; its message is the response message alone, without
 * details.
 */
using BraraNor.ServiceModel;
using System;

namespace BraraNor.Services.Exceptions
{
    public class WebServiceAuthException : Exception
    {
        public WebServiceAuthException(BaseWebServiceResponse webServiceResponse) : base(webServiceResponse.message)
        {
        }
    }
}
