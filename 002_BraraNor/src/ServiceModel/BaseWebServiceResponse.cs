/*
 * Common status part of the service responses. The numeric responseCode is mapped to a
 * ResponseStatus, and Validate turns any non-OK status into an exception, so a caller can check a
 * deserialized reply with one call.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using BraraNor.Services.Exceptions;

namespace BraraNor.ServiceModel
{
    public class BaseWebServiceResponse
    {
        public int responseCode { get; set; }
        public string message { get; set; }
        public string[] details { get; set; }
        public string[] additionalInfo { get; set; }

        /// <summary>
        /// Excluded from JSON so only the raw responseCode is read or written; the status is
        /// recomputed on each access.
        /// </summary>
        [JsonIgnore]
        public ResponseStatus ResponseStatus
        {
            get
            {
                // Codes 0 to 3 map to fixed statuses; any other value, such as 7 or -1, yields
                // Unknown.
                switch (responseCode)
                {
                    case 0:
                        return ResponseStatus.OK;
                    case 1:
                        return ResponseStatus.BadAuth;
                    case 2:
                        return ResponseStatus.ValidationError;
                    case 3:
                        return ResponseStatus.ServerError;
                    default:
                        return ResponseStatus.Unknown;
                }
            }
        }

        [JsonIgnore]
        public string MessageAndDetails
        {
            get
            {
                // With message "Failed" and details {"a","b"}, the result is "Failed\na\nb"; with
                // null or empty details, the bare message is returned, possibly null.
                if (details != null && details.Length > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(message);

                    foreach (string s in details)
                    {
                        sb.Append("\n");
                        sb.Append(s);
                    }

                    return sb.ToString();
                }

                return message;
            }
        }

        /// <summary>
        /// Returns true only for OK. Bad auth raises WebServiceAuthException, while validation,
        /// server and unknown codes raise SyncException carrying the message and details.
        /// </summary>
        public Boolean Validate()
        {
            if (ResponseStatus == ResponseStatus.ValidationError ||
                ResponseStatus == ResponseStatus.ServerError ||
                ResponseStatus == ResponseStatus.Unknown)
            {
                throw new SyncException(this);
            }

            if (ResponseStatus == ResponseStatus.BadAuth)
            {
                throw new WebServiceAuthException(this);
            }

            return true;
        }
    }
}
