/*
 * An exception that carries a numeric ErrorCode beside its message and, optionally, the exception
 * that caused it.
 */
using System;
namespace Alvilia.Komunikace;

public class GpeException : Exception
{
    public int ErrorCode { get; set; }

    public GpeException(int errorCode, string message) : base(message)
    {
        ErrorCode = errorCode;
    }

    public GpeException(int errorCode, string message, Exception innerException) : base(message, innerException)
    {
        ErrorCode = errorCode;
    }
}
