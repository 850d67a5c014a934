/*
 * Ignores the argument and returns the format text, so '{0:abc}' yields 'abc' whatever value is
 * passed.
 */
using System;

namespace Torravio.Framework.Classes
{
    internal class ConstantFormatter : IFormatProvider, ICustomFormatter
    {
        public object GetFormat(Type type)
        {
            return this;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            return format;
        }



    }
}
