/*
 * Exceptions for failed HTTP calls that keep the status code, the full response body and the
 * headers; the generic form also carries a typed result.
 */
using System;
using System.Collections.Generic;
using ElviLor.Abstractions.Exceptions;

namespace ElviLor.Web
{
    public class CarbonWebException : CarbonException
    {
        /// <summary>
        /// The message gets the status and at most the first 512 characters of the response
        /// appended. For example, a 2,000-character body adds only 512 characters to the message,
        /// while Response keeps all of it. The response argument must not be null.
        /// </summary>
        public CarbonWebException(string message, int statusCode, string response, Dictionary<string, IEnumerable<string>> headers, Exception innerException)
            : base(message + "\n\nStatus: " + statusCode + "\nResponse: \n" + response.Substring(0, response.Length >= 512 ? 512 : response.Length), innerException)
        {
            StatusCode = statusCode;
            Response = response;
            Headers = headers;
        }

        public int StatusCode { get; }

        public string Response { get; }

        public Dictionary<string, IEnumerable<string>> Headers { get; }

        /// <summary>
        /// Puts the full response first and then the base text, which already includes the
        /// truncated copy.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "HTTP Response: \n\n{0}\n\n{1}",
                Response,
                base.ToString());
        }
    }

    public class EngineWebException<TResult> : CarbonWebException
    {
        public EngineWebException(string message, int statusCode, string response, Dictionary<string, IEnumerable<string>> headers, TResult result, Exception innerException)
         : base(message, statusCode, response, headers, innerException)
        {
            Result = result;
        }

        public TResult Result { get; }
    }
}
