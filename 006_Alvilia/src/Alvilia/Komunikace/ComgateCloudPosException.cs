/*
 * Exception carrying a numeric error code and an optional HTTP status alongside its message.
 */
using System;
using System.Net;

namespace Alvilia.Komunikace
{
  public sealed class ComgateCloudPosException(int errorCode, string message, HttpStatusCode? httpStatusCode = null) : Exception(message)
  {
    public int ErrorCode { get; } = errorCode;

    public HttpStatusCode? HttpStatusCode { get; } = httpStatusCode;
  }
}
