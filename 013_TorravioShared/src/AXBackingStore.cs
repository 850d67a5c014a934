/*
 * Stores named values in a string-keyed dictionary. CallerMemberName fills in the name, so a
 * property accessor can call these methods with only its value or factory. Reads are type-checked:
 * a stored value of another type comes back as default instead of throwing.
 */
using System;
using System.Runtime.CompilerServices;

namespace Torravio.Shared
{
    public class AXBackingStore : System.Collections.Generic.Dictionary<string, object>
    {
        /// <summary>
        /// Overwrites or inserts, so only the last value for each name is kept.
        /// </summary>
        public T SetValue<T>(T value, [CallerMemberName] string propertyName = null)
        {
            if (ContainsKey(propertyName))
                this[propertyName] = value;
            else
                Add(propertyName, value);

            return value;
        }

        public T GetValue<T>(string propertyName)
        {
            if (TryGetValue(propertyName, out var value) && value is T)
            {
                return (T)value;
            }
            else
            {
                return default;
            }
        }

        /// <summary>
        /// Returns true whenever the name exists, even if the stored value is not a T and value is
        /// therefore default.
        /// </summary>
        public bool TryGetValue<T>(out T value, [CallerMemberName] string propertyName = null)
        {
            if (TryGetValue(propertyName, out var objValue))
            {
                if (objValue is T)
                    value = (T)objValue;
                else
                    value = default;

                return true;
            }
            else
            {
                value = default;
                return false;
            }
        }

        /// <summary>
        /// The factory runs only for a missing name. An existing entry of another type yields
        /// default and stays in place.
        /// </summary>
        public T GetOrAddValue<T>(Func<T> setter, [CallerMemberName] string propertyName = null)
        {
            if (TryGetValue(propertyName, out var value))
            {
                if (value is T v)
                    return v;
                else
                    return default;
            }
            else
            {
                T newValue = setter();
                Add(propertyName, newValue);

                return newValue;
            }

        }
    }
}
