/*
 * Turns the text typed for a "je jedním z" filter into typed values and chooses the property of a
 * data-object type that those values are matched against. Preved drives the flow: Rozdel splits
 * the text on semicolons under quoting rules, Pridej trims pieces and drops empty ones, and
 * PrevedHodnotu converts each piece with the current culture. Input errors come out as
 * FormatException with a message meant for the user, which PodminkaSestavy prefixes with the
 * filter name.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Alvilia.Aplikace.Forms
{
    internal static class SeznamHodnotFiltru
    {
        public static PropertyInfo DejVlastnost(Type type, string memberName = null)
        {
            // An explicit member name wins over ListFilterMemberAttribute on the type.
            memberName = memberName ?? AXExtensionsCore.GetCustomAttribute<ListFilterMemberAttribute>(type)?.MemberName;
            PropertyInfo[] properties = type.GetProperties();
            // Without a name, the first property marked FastLookup is taken, then one marked
            // MainDisplay, then ThisString; a given name that does not exist also ends in the
            // exception below.
            PropertyInfo result =
                memberName == null
                ? properties.FirstOrDefault(p => p.IsDefined(typeof(FastLookupAttribute), true))
                    ?? properties.FirstOrDefault(p => p.IsDefined(typeof(MainDisplayAttribute), true))
                    ?? type.GetProperty(nameof(DatovyObjekt.ThisString))
                : type.GetProperty(memberName);

            if (result == null)
            {
                throw new FormatException($"Pro filtr typu {type.Name} není určena vlastnost pro seznam hodnot.");
            }

            return result;
        }

        /// <summary>
        /// Splits on semicolons; a whole value may be quoted so it can hold semicolons, and ""
        /// inside quotes gives a literal quote. Example: a; "b;c" ; "x""y" gives a, b;c and x"y.
        /// </summary>
        public static List<string> Rozdel(string text)
        {
            List<string> values = new List<string>();
            StringBuilder buffer = new StringBuilder();
            bool inQuotes = false;
            bool afterQuote = false;
            bool afterDelimiter = false;
            string source = text ?? string.Empty;
            for (int i = 0; i < source.Length; i++)
            {
                char znak = source[i];
                if (inQuotes)
                {
                    if (znak == '"')
                    {
                        inQuotes = false;
                        afterQuote = true;
                    }
                    else
                    {
                        buffer.Append(znak);
                    }
                }
                else if (znak == ';')
                {
                    Pridej(values, buffer);
                    afterQuote = false;
                    afterDelimiter = false;
                }
                else if (znak == '"')
                {
                    // A quote right after a closing quote is an escaped quote, so one quote is
                    // kept and the value reopens; with whitespace between them it is an error.
                    if (afterQuote && !afterDelimiter)
                    {
                        buffer.Append('"');
                        inQuotes = true;
                        afterQuote = false;
                    }
                    else if (afterQuote)
                    {
                        throw new FormatException("Za uzavřenou hodnotou filtru musí následovat středník.");
                    }
                    else if (string.IsNullOrWhiteSpace(buffer.ToString()))
                    {
                        buffer.Clear();
                        inQuotes = true;
                    }
                    else
                    {
                        throw new FormatException("Uvozovky mohou ohraničovat pouze celou hodnotu filtru.");
                    }
                }
                else if (afterQuote)
                {
                    if (!char.IsWhiteSpace(znak))
                    {
                        throw new FormatException("Za uzavřenou hodnotou filtru musí následovat středník.");
                    }
                    // Whitespace is allowed between a closing quote and the next semicolon, but it
                    // stops a following quote from counting as an escape.
                    afterDelimiter = true;
                }
                else
                {
                    buffer.Append(znak);
                }
            }

            if (inQuotes)
            {
                throw new FormatException("Ve filtru chybí uzavírací uvozovka.");
            }

            Pridej(values, buffer);
            // Also reached for text made only of separators or blanks, since Pridej drops empty
            // pieces.
            if (values.Count == 0)
            {
                throw new FormatException("Zadejte alespoň jednu hodnotu filtru. Hodnoty oddělujte středníkem.");
            }

            return values;
        }

        private static void Pridej(List<string> values, StringBuilder buffer)
        {
            // Quoted values are trimmed as well, so "" or " " adds nothing.
            string value = buffer.ToString().Trim();
            if (value.Length > 0)
            {
                values.Add(value);
            }
            buffer.Clear();
        }

        public static object[] Preved(string text, Type type)
        {
            // Nullable types are parsed as their underlying type.
            type = Nullable.GetUnderlyingType(type) ?? type;
            List<object> result = new List<object>();
            foreach (string value in Rozdel(text))
            {
                try
                {
                    object converted = PrevedHodnotu(value, type);
                    // Keeps only the first occurrence of equal converted values, in input order.
                    if (!result.Contains(converted)) result.Add(converted);
                }
                catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException || e is NotSupportedException
                    || e.InnerException is FormatException || e.InnerException is OverflowException)
                {
                    throw new FormatException($"Hodnota „{value}“ není platná pro filtr typu {type.Name}. Hodnoty oddělujte středníkem.", e);
                }
            }
            return result.ToArray();
        }

        private static object PrevedHodnotu(string value, Type type)
        {
            // Numbers and dates follow the current culture's separators.
            CultureInfo format = CultureInfo.CurrentCulture;
            if (type == typeof(string)) return value;
            if (type == typeof(DateTime)) return DateTime.Parse(value, format).Date;
            if (type == typeof(Guid)) return Guid.Parse(value);
            if (type == typeof(bool))
            {
                // Besides true and false, ano/ne in any case and 1/0 are accepted.
                if (value.Equals("ano", StringComparison.OrdinalIgnoreCase) || value == "1") return true;
                if (value.Equals("ne", StringComparison.OrdinalIgnoreCase) || value == "0") return false;
                return bool.Parse(value);
            }
            if (type.IsEnum)
            {
                // Enum members match by DisplayName or by field name with underscores read as
                // spaces, ignoring case.
                foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    DisplayNameAttribute display = AXExtensionsCore.GetCustomAttribute<DisplayNameAttribute>(field);
                    if (string.Equals(display?.DisplayName, value, StringComparison.CurrentCultureIgnoreCase)
                        || string.Equals(field.Name.Replace('_', ' '), value, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return field.GetValue(null);
                    }
                }
                object result = Enum.Parse(type, value, true);
                // Enum.Parse accepts any number, so an undefined value such as 99 is rejected
                // here.
                if (!Enum.IsDefined(type, result)) throw new FormatException();
                return result;
            }
            // Only sign, decimal point and exponent are allowed; thousands separators make the
            // value invalid.
            if (type == typeof(decimal)) return decimal.Parse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, format);
            if (type == typeof(double))
            {
                double result = double.Parse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, format);
                // Values such as NaN or infinity that parse are still rejected.
                if (double.IsNaN(result) || double.IsInfinity(result)) throw new FormatException();
                return result;
            }
            if (type == typeof(float))
            {
                float result = float.Parse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, format);
                if (float.IsNaN(result) || float.IsInfinity(result)) throw new FormatException();
                return result;
            }
            // Any other type goes through its TypeConverter with the current culture.
            return TypeDescriptor.GetConverter(type).ConvertFromString(null, format, value);
        }
    }
}
