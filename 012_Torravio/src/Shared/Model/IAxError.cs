/*
 * An error with an optional code and message and the exception behind it.
 */
using System;

namespace Torravio.Shared.Model
{
    public interface IAxError
    {
        string? Code { get; set; }
        string? Message { get; set; }
        Exception Exception { get; set; }
    }
}
