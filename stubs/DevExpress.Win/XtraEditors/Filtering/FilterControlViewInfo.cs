// Stand-in for DevExpress.XtraEditors.Filtering.FilterControlViewInfo (DevExpress isn't served): the list of custom
// functions the filter editors offer besides the built-in ones.
using System;
using System.Collections.Generic;

namespace DevExpress.XtraEditors.Filtering
{
    public static class FilterControlViewInfo
    {
        /// <summary>Custom functions by name: their display name and result type.</summary>
        public static IDictionary<string, KeyValuePair<string, Type>> KnownFunctions { get; } = new Dictionary<string, KeyValuePair<string, Type>>();

        public static void AddKnownFunction(string name, string displayName, Type resultType)
        {
            KnownFunctions[name] = new KeyValuePair<string, Type>(displayName, resultType);
        }
    }
}
