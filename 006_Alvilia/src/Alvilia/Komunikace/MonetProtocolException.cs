/*
 * Defines the terminal-communication exceptions: protocol errors pass code 103 to MonetException,
 * and timeouts pass code 0 with a fixed Czech message.
 */
using System;

namespace Alvilia.Komunikace;

public sealed class MonetProtocolException : MonetException
{
    public MonetProtocolException(string message, Exception? innerException = null)
        : base(103, message, innerException)
    {
    }
}

public sealed class MonetTimeoutException : MonetException
{
    public MonetTimeoutException() : base(0, "Vypršel časový limit komunikace s terminálem.") { }
}
