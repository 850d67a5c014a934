/*
 * Exception with a fixed message that wraps the exception it is given.
 */
using System;

namespace Torravio.Framework
{
    public class MaxSavingsAttemptsTriedException : Exception
    {
        public MaxSavingsAttemptsTriedException(Exception inner) : base("Maximálni možný počet pokusů o uložení dat.", inner)
        {

        }
    }
}
