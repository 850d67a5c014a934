using System;

namespace Alvilia.Komunikace.Core.Client
{
    /// <summary>
    /// A failed API call: the HTTP status (0 when nothing came back) and the body the service sent.
    /// </summary>
    public class ApiException : Exception
    {
        public int ErrorCode { get; set; }
        public object ErrorContent { get; private set; }
        public Multimap<string, string> Headers { get; private set; }

        public ApiException() { }

        public ApiException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public ApiException(int errorCode, string message, object errorContent = null, Multimap<string, string> headers = null) : base(message)
        {
            ErrorCode = errorCode;
            ErrorContent = errorContent;
            Headers = headers;
        }
    }
}
