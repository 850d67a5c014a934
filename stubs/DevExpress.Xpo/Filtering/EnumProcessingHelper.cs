// Stand-in for DevExpress.Data.Filtering.EnumProcessingHelper: the enum types the criteria text
// names in ##Enum#Type,Value# literals, found once and kept by full name.
using System;
using System.Collections.Concurrent;

namespace DevExpress.Data.Filtering
{
    public static class EnumProcessingHelper
    {
        static readonly ConcurrentDictionary<string, Type> enums = new ConcurrentDictionary<string, Type>();

        public static bool IsRegistered(Type enumType)
        {
            return enumType != null && enums.TryGetValue(enumType.FullName, out Type known) && known == enumType;
        }

        // Read by name through reflection (CollectibleAssemblyCleanup) when a plug-in is unloaded.
        static void UnregisterEnum(Type enumType)
        {
            if (enumType != null && enums.TryGetValue(enumType.FullName, out Type known) && known == enumType)
                enums.TryRemove(enumType.FullName, out known);
        }

        /// <summary>An enum written into criteria text is kept, so reading the text back finds it.</summary>
        internal static void Remember(Type enumType)
        {
            enums[enumType.FullName] = enumType;
        }

        internal static Type Find(string fullName)
        {
            if (enums.TryGetValue(fullName, out Type type)) return type;
            type = CriteriaParser.FindType(fullName);
            if (type != null && type.IsEnum) Remember(type);
            return type;
        }
    }

    /// <summary>How a find box matches its text (OptionsFind.Condition).</summary>
    public enum FilterCondition
    {
        Contains
    }
}

namespace DevExpress.Data.Filtering.Helpers
{
    /// <summary>The kind of column a filter editor offers clauses for (AXFilterControl.ClauseClass).</summary>
    public enum FilterColumnClauseClass
    {
    }
}
