using System;
using System.Net;

namespace Alvilia.Komunikace.Core.Client
{
    /// <summary>
    /// A response as the API classes see it, whatever its data type.
    /// </summary>
    public interface IApiResponse
    {
        Type ResponseType { get; }
        object Content { get; }
        HttpStatusCode StatusCode { get; }
        Multimap<string, string> Headers { get; }
        string ErrorText { get; set; }
        string RawContent { get; }
    }

    /// <summary>
    /// Status, headers, raw body and the body parsed as T.
    /// </summary>
    public class ApiResponse<T> : IApiResponse
    {
        public ApiResponse(HttpStatusCode statusCode, Multimap<string, string> headers, T data, string rawContent)
        {
            StatusCode = statusCode;
            Headers = headers;
            Data = data;
            RawContent = rawContent;
        }

        public HttpStatusCode StatusCode { get; }
        public Multimap<string, string> Headers { get; }
        public T Data { get; }
        public string ErrorText { get; set; }
        public string RawContent { get; }
        public Type ResponseType => typeof(T);
        public object Content => Data;
    }
}
