/*
 * Exception carrying a numeric ErrorCode with its message; the connection test classifies failures
 * by this code, treating some values as protocol errors.
 */
using System;

namespace Alvilia.Komunikace
{
    public class MonetException : Exception
    {
        public int ErrorCode { get; set; }

        public MonetException(int errorCode, string message)
            : base(message)
        {
            this.ErrorCode = errorCode;
        }

        public MonetException(int errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            this.ErrorCode = errorCode;
        }
    }
}
