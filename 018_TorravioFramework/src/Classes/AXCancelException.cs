/*
 * Exception subclass with the three usual constructors and no extra data, so callers can catch it
 * apart from other exceptions.
 */
using System;

namespace Torravio.Framework.Classes
{
    public class AXCancelException: Exception
    {
        public AXCancelException()
        {
        }

        public AXCancelException(string message): base(message)
        {
        }

        public AXCancelException(string message, Exception innerException): base(message, innerException)
        {
        }
    }

}
