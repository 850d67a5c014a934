using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace Alvilia.Komunikace.Core.Client
{
    /// <summary>
    /// Helpers the API classes use to turn parameters into request text and pick headers.
    /// </summary>
    public static class ClientUtils
    {
        /// <summary>
        /// One query parameter: a "multi" collection repeats the name once per element, anything
        /// else gives a single value.
        /// </summary>
        public static Multimap<string, string> ParameterToMultiMap(string collectionFormat, string name, object value)
        {
            var parameters = new Multimap<string, string>();
            if (value is ICollection collection && collectionFormat == "multi")
            {
                foreach (var item in collection)
                    parameters.Add(name, ParameterToString(item));
            }
            else
            {
                parameters.Add(name, ParameterToString(value));
            }
            return parameters;
        }

        /// <summary>
        /// A parameter as request text: dates (and DateOnly) in the configured format, booleans in lower case,
        /// enums by their JSON name, collections comma-separated.
        /// </summary>
        public static string ParameterToString(object obj, IReadableConfiguration configuration = null)
        {
            string format = configuration?.DateTimeFormat ?? Configuration.ISO8601_DATETIME_FORMAT;
            switch (obj)
            {
                case null:
                    return string.Empty;
                case string s:
                    return s;
                case DateTime dateTime:
                    return dateTime.ToString(format, CultureInfo.InvariantCulture);
                case DateTimeOffset dateTimeOffset:
                    return dateTimeOffset.ToString(format, CultureInfo.InvariantCulture);
                case DateOnly dateOnly:
                    return dateOnly.ToString(format, CultureInfo.InvariantCulture);
                case bool boolean:
                    return boolean ? "true" : "false";
                case Enum _:
                    return JsonConvert.SerializeObject(obj).Trim('"');
                case ICollection collection:
                    return string.Join(",", collection.Cast<object>().Select(o => ParameterToString(o, configuration)));
                default:
                    return Convert.ToString(obj, CultureInfo.InvariantCulture);
            }
        }

        public static string Base64Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static bool IsJsonMime(string mime)
        {
            if (string.IsNullOrWhiteSpace(mime)) return false;
            string m = mime.Split(';')[0].Trim().ToLowerInvariant();
            return m == "application/json" || m == "*/*" || (m.StartsWith("application/") && m.EndsWith("+json"));
        }

        /// <summary>
        /// The first JSON content type offered, else the first one; null when none is offered.
        /// </summary>
        public static string SelectHeaderContentType(string[] contentTypes)
        {
            if (contentTypes == null || contentTypes.Length == 0)
                return null;
            return contentTypes.FirstOrDefault(IsJsonMime) ?? contentTypes[0];
        }

        /// <summary>
        /// JSON alone when it is among the accepted types, else all of them; null when none.
        /// </summary>
        public static string SelectHeaderAccept(string[] accepts)
        {
            if (accepts == null || accepts.Length == 0)
                return null;
            if (accepts.Contains("application/json", StringComparer.OrdinalIgnoreCase))
                return "application/json";
            return string.Join(",", accepts);
        }
    }
}
