using System;
using Torravio.Framework;

namespace Torravio.Win.Classes
{
    /// <summary>
    /// Shows an enum value as its name divided into words, as the combo editors list enum items;
    /// other values as their text. Written from its callers (grid and tree columns of enum type).
    /// </summary>
    public class AXEnumFormatter : IFormatProvider, ICustomFormatter
    {
        readonly Type enumType;

        /// <summary>A null type formats whatever enum value comes.</summary>
        public AXEnumFormatter(Type enumType)
        {
            this.enumType = enumType;
        }

        public object GetFormat(Type formatType)
        {
            return this;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (arg is Enum && (enumType == null || enumType.ToBaseTypeIfNullable() == arg.GetType()))
                return arg.ToString().DivideIntoWords();
            return arg?.ToString();
        }
    }
}
