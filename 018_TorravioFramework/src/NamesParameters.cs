/*
 * Holds name-to-value pairs and converts them to and from query-like strings such as "a=1&b=2".
 * Values can be added from such strings, from NamedParameter items, from tuples via implicit
 * conversion, and from nested NamedParameters, which are flattened. Add keeps the first value for
 * a name and ignores null values, while SetParameter overwrites existing entries. Enumerating the
 * collection yields NamedParameter copies, which the static ToString overloads can serialize back
 * into the query form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Torravio.Framework
{
    public struct NamedParameter
    {
        public string Name;
        public object Value;
        public bool DoNotCopy;
        /// <summary>
        /// Lets a tuple such as ("id", 5) be passed wherever a NamedParameter is expected, leaving
        /// DoNotCopy false.
        /// </summary>
        static public implicit operator NamedParameter((string, object) pair) => new NamedParameter() { Name = pair.Item1, Value = pair.Item2 };
    }

    public class NamedParameters : IEnumerable
    {
        /// <summary>
        /// Uses the default dictionary comparer, so names are case-sensitive: "Id" and "id" are
        /// separate entries.
        /// </summary>
        Dictionary<string, object> Parameters = new Dictionary<string, object>();

        /// <summary>
        /// The indexer is read-only and returns null for unknown names, as GetParameter does.
        /// </summary>
        public object this[string name]
        {
            get
            {
                if (Parameters.TryGetValue(name, out var value))
                {
                    return value;
                }
                return null;
            }
        }
        public T TryGetParameter<T>(string name)
        {
            if (Parameters.TryGetValue(name, out var value))
            {
                // Nullable targets are unwrapped, so requesting int? converts the value to int.
                var targetType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (targetType.IsEnum)
                {
                    // Enums are converted through int. For example, "3" becomes 3 and then the
                    // enum member with value 3, while a member name like "Red" makes
                    // Convert.ChangeType throw FormatException.
                    value = Convert.ChangeType(value, typeof(int));
                    return (T)Enum.ToObject(targetType, (int)value);
                }
                // Convert.ChangeType does the conversion; for example "12" becomes 12 for int.
                // Values that cannot be converted throw rather than return default.
                var changed = Convert.ChangeType(value, targetType);
                if (changed is T)
                    return (T)changed;
            }
            return default(T);
        }


        public void Add(string parameters)
        {
            if (string.IsNullOrWhiteSpace(parameters))
            {
                return;
            }
            // Splits on '&' and then on the first '=' only, so "k=a=b" stores "a=b". For
            // "a=1&b=&=x&c=3" only a and c are kept, because an empty name or empty value is
            // skipped. No URL decoding is done, and values stay strings.
            var enumer = parameters.Split('&');
            foreach (var item in enumer)
            {
                if (!string.IsNullOrWhiteSpace(item))
                {
                    var eqPos = item.IndexOf('=');
                    if (eqPos > 0 && eqPos < item.Length - 1)
                    {
                        var name = item.Substring(0, eqPos).Trim();
                        var pureValue = item.Substring(eqPos + 1).Trim();
                        if (!string.IsNullOrWhiteSpace(name) && !string.IsNullOrWhiteSpace(pureValue) && !Parameters.ContainsKey(name))
                        {
                            Add(name, pureValue);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Overwrites an existing entry even with null. New entries go through Add, which drops
        /// null values and whitespace names. The existence check uses the untrimmed name while Add
        /// trims it.
        /// </summary>
        public void SetParameter(string name, object value, bool createIfNotExist = true)
        {
            if (Parameters.ContainsKey(name))
            {
                Parameters[name] = value;
            }
            else
            {
                if (createIfNotExist)
                {
                    Add(name, value);
                }
            }
        }
        public void SetParameterIfNotExists(string name, object value)
        {
            if (!Parameters.ContainsKey(name))
            {
                Add(name, value);
            }
        }

        public object GetParameter(string name)
        {
            if (Parameters.TryGetValue(name, out var value))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// Names are trimmed before storage, and the first value added for a name wins; later
        /// duplicates are silently ignored.
        /// </summary>
        public void Add(string name, object value)
        {
            if (!string.IsNullOrWhiteSpace(name) && value != null)
            {
                name = name.Trim();
                if (!Parameters.ContainsKey(name))
                {
                    Parameters.Add(name, value);
                }
            }
        }
        /// <summary>
        /// A NamedParameters value, or a string under the name "parameters", is parsed and
        /// flattened into this collection. Each inner entry is re-added through this method, so
        /// nested NamedParameters values are flattened recursively.
        /// </summary>
        public void Add(NamedParameter parameter)
        {
            NamedParameters np = null;
            if (parameter.Value is NamedParameters namedParameters)
            {
                np = namedParameters;
            }
            if (parameter.Name == "parameters" && parameter.Value is string value)
            {
                np = Parse(value);
            }
            if (np != null)
            {
                foreach (var item in np.Parameters)
                {
                    Add(new NamedParameter() { Name = item.Key, Value = item.Value });
                }
            }
            else
            {
                Add(parameter.Name, parameter.Value);
            }
        }

        public void Remove(string name)
        {
            if (Parameters.ContainsKey(name))
            {
                Parameters.Remove(name);
            }
        }

        /// <summary>
        /// Only NamedParameter items with a value and a non-blank name are written; other items are
        /// skipped. For example, ("a",1) and ("b",null) give "a=1". Values are formatted with
        /// String.Format and not escaped, and null is returned when nothing qualifies.
        /// </summary>
        public static string ToString(IEnumerable parameters)
        {
            if (parameters == null)
            {
                return null;
            }
            var list = new List<string>();

            foreach (var item in parameters)
            {
                if (item is NamedParameter param)
                {
                    if (param.Value != null && !string.IsNullOrWhiteSpace(param.Name))
                    {
                        list.Add(String.Format("{0}={1}", param.Name.Trim(), param.Value));
                    }
                }
            }
            if (list.Any())
            return list.Aggregate((x, y) => String.Format("{0}&{1}", x, y));
            return null;

        }

        /// <summary>
        /// Returns null both for a null argument and for a collection with no writable entries.
        /// </summary>
        public static string ToString(NamedParameters parameters)
        {
            var list = new List<string>();
            if (parameters != null)
            {
                foreach (var item in parameters.Parameters)
                {
                    if (item.Value != null && !string.IsNullOrWhiteSpace(item.Key))
                    {
                        list.Add(String.Format("{0}={1}", item.Key.Trim(), item.Value));
                    }
                }

            }
            if (list.Any())
            return list.Aggregate((x, y) => String.Format("{0}&{1}", x, y));
            return null;
        }

        /// <summary>
        /// The collection initializer calls Add(string), so this parses "a=1&amp;b=2" into two
        /// entries.
        /// </summary>
        public static NamedParameters Parse(string parameters)
        {
            return new NamedParameters { parameters };
        }
        public static NamedParameters ParseEnum(IEnumerable parameters)
        {
            var returnIt = new NamedParameters();
            returnIt.Parse(parameters);
            return returnIt;
        }

        /// <summary>
        /// The array order follows the dictionary's enumeration order.
        /// </summary>
        public NamedParameter[] ToArray()
        {
            var result = new NamedParameter[Parameters.Count];
            var i = 0;
            foreach (var item in Parameters)
            {
                result[i] = new NamedParameter() { Name = item.Key, Value = item.Value };
                i++;
            }
            return result;
        }


        /// <summary>
        /// A string is parsed as a query, and the foreach then walks its characters, which match
        /// neither branch. Nested enumerables are searched recursively. Boxed tuples are not
        /// NamedParameter, so the implicit conversion is not applied to them here and they are
        /// ignored.
        /// </summary>
        internal void Parse(IEnumerable enumerable)
        {
            if (enumerable is string)
            {
                Add((string)enumerable);
            }
            foreach (var item in enumerable)
            {
                if (item is NamedParameter parameter)
                {
                    Add(parameter);
                }
                else if (item is IEnumerable enumerable1)
                {
                    Parse(enumerable1);
                }
            }
        }

        /// <summary>
        /// Enumerates a snapshot array, so adding or removing entries during a foreach does not
        /// affect that loop. Together with Add, this makes collection-initializer syntax available.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this.ToArray().GetEnumerator();  // return an IEnumerator.
        }

    }

}
