/*
 * Represents API failures. It holds the HTTP status, the raw body and an optional longer detail
 * message, which ToString prints before the standard text. The token provider uses status 0 for
 * failures that have no HTTP error.
 */
using System;
namespace Dotykacka;

public class DotykackaException : Exception
{
    public int StatusCode { get; }
    public string? ResponseBody { get; }
    public string? DetailMessage { get; }

    public DotykackaException(int statusCode, string? responseBody, string message)
        : this(statusCode, responseBody, message, null)
    {
    }

    public DotykackaException(int statusCode, string? responseBody, string message, string? detailMessage)
        : base(message, CreateDetailException(message, detailMessage))
    {
        StatusCode = statusCode;
        ResponseBody = responseBody;
        DetailMessage = detailMessage;
    }

    public override string ToString()
    {
        if (!string.IsNullOrWhiteSpace(DetailMessage))
            return DetailMessage + Environment.NewLine + Environment.NewLine + base.ToString();

        return base.ToString();
    }

    /// <summary>
    /// The detail becomes an inner exception only when it is non-blank and differs from the
    /// message, so the same text is not shown twice.
    /// </summary>
    private static Exception? CreateDetailException(string message, string? detailMessage)
    {
        if (!string.IsNullOrWhiteSpace(detailMessage) &&
            !string.Equals(message, detailMessage, StringComparison.Ordinal))
        {
            return new Exception(detailMessage);
        }

        return null;
    }
}
