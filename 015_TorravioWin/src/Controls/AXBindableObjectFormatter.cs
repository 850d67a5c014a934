/*
 * Lets composite formatting read named values from IAXBindableObject arguments. GetFormat returns
 * this instance, so in "{0:Name}" the text after the colon reaches GetValue as a name. Any other
 * argument falls back to ToString.
 */
using Torravio.Framework;
using System;

namespace Torravio.Win.Controls
{
    public class AXBindableObjectFormatter : IFormatProvider, ICustomFormatter
    {        
        public object GetFormat(Type type)
        {
            return this;            
        }

        public string? Format(string? format, object? arg, IFormatProvider? formatProvider)
        {
            if (arg is IAXBindableObject&&format!=null&&!string.IsNullOrWhiteSpace(format))
            {
                var val= ((IAXBindableObject)arg).GetValue(format);
                if (val != null) 
                    return val.ToString();
                    // A bindable object whose named value is null formats as empty text, not null.
                    return $"";
            }
            if (arg != null)
                return arg.ToString();
            return null;
        }
    }
}
