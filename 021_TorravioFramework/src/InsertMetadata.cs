/*
 * Collects property values by name, creating the dictionary on first Add.
 */
using System.Collections.Generic;

namespace Torravio.Framework
{
    public class InsertMetadata<T>
    {
        public Dictionary<string, object> Values { get; set; }
        public void Add(string propertyName, object value)
        {
            if (Values == null)
            {
                Values = new Dictionary<string, object>();
            }
            // Dictionary.Add throws ArgumentException when the same property name is added twice.
            Values.Add(propertyName, value);
        }
    }
}
