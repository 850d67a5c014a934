/*
 * Wraps an error as a code and a message, taken either from an exception or from given text. From
 * an exception, Code defaults to the exception type's name, such as InvalidOperationException. The
 * text constructor leaves Exception null.
 */
using Torravio.Shared.Model;
using System;

namespace Torravio.Shared
{
    public class AxError : IAxError
    {
        public AxError(Exception exception, string? code = null)
        {
            Exception = exception;
            Code = code ?? exception.GetType().Name;
            Message = exception.Message;
        }

        public AxError(string code, string text)
        {
            Code = code;
            Message = text;
        }

        public static implicit operator AxError(Exception ex)
        {
            return new AxError(ex, null);
        }

        public string Code { get; set; }
        public string Message { get; set; }
        public Exception Exception { get; set; }
    }
}
