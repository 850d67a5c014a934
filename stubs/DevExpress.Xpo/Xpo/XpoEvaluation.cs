// Stand-in for DevExpress XPO (not served here): joins the criteria evaluator of this stand-in to
// persistent objects (members through their class info, keys, "[<Class>]" joins over the session).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    internal static class XpoEvaluation
    {
        private static bool installed;

        public static void Install()
        {
            if (installed) return;
            installed = true;
            EvaluatorHooks.ReadMember = ReadMember;
            EvaluatorHooks.KeyOf = o => o is PersistentBase pb ? pb.Session.GetKeyValue(pb) : null;
            EvaluatorHooks.JoinObjects = JoinObjects;
        }

        private static bool ReadMember(object source, string memberName, out object value)
        {
            value = null;
            if (!(source is PersistentBase pb)) return false;
            if (memberName == "This") { value = source; return true; }
            var member = memberName.IndexOf('.') < 0 ? pb.ClassInfo.FindMember(memberName) : null;
            if (member == null) return false;
            // An aliased member is read by its expression, as the database computes it.
            value = member.IsAliased ? pb.EvaluateAlias(member.Name) : member.GetValue(source);
            return true;
        }

        /// <summary>The stored and the new objects of the named class, seen from the session of the given object.</summary>
        private static IEnumerable JoinObjects(object context, string className)
        {
            var session = (context as PersistentBase)?.Session ?? Session.DefaultSession;
            var ci = FindClass(session.Dictionary, className)
                ?? throw new InvalidOperationException("Class '" + className + "' not found");
            return session.LoadAll(ci, false).Concat(session.NewObjectsOf(ci)).Distinct().ToList();
        }

        private static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

        /// <summary>A persistent class by its full or short name.</summary>
        public static XPClassInfo FindClass(XPDictionary dictionary, string className)
        {
            Type type;
            lock (typesByName)
            {
                if (!typesByName.TryGetValue(className, out type))
                {
                    type = XPDictionary.FindType(null, className)
                        ?? AppDomain.CurrentDomain.GetAssemblies()
                            .Where(a => !a.IsDynamic)
                            .SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                            .FirstOrDefault(t => t.Name == className && typeof(PersistentBase).IsAssignableFrom(t));
                    if (type != null) typesByName[className] = type;
                }
            }
            return type == null ? null : dictionary.GetClassInfo(type);
        }

        public static ExpressionEvaluator CreateEvaluator(CriteriaOperator expression) =>
            new ExpressionEvaluator(new EvaluatorContextDescriptorDefault(typeof(object)), expression);

        /// <summary>Orders nulls first, then values of one type by their own comparison; mixed types by text.</summary>
        public static readonly IComparer<object> ValueComparer = Comparer<object>.Create((x, y) =>
        {
            if (ReferenceEquals(x, y)) return 0;
            if (x == null) return -1;
            if (y == null) return 1;
            if (x is PersistentBase && y is PersistentBase)
                return Comparer<object>.Default.Compare(((PersistentBase)x).Session.GetKeyValue(x), ((PersistentBase)y).Session.GetKeyValue(y));
            if (x.GetType() == y.GetType() && x is IComparable c) return c.CompareTo(y);
            if (IsNumber(x) && IsNumber(y)) return Convert.ToDecimal(x).CompareTo(Convert.ToDecimal(y));
            return string.CompareOrdinal(x.ToString(), y.ToString());
        });

        private static bool IsNumber(object v) =>
            v is int || v is long || v is short || v is byte || v is decimal || v is double || v is float || v is uint || v is ulong || v is ushort || v is sbyte;
    }
}

namespace DevExpress.Xpo
{
    /// <summary>Criteria text of a session's objects parsed back to criteria.</summary>
    public static class XpoObjectInCriteriaProcessingHelper
    {
        public static CriteriaOperator ParseCriteria(Session session, string criteria, params object[] parameters) =>
            CriteriaOperator.Parse(criteria, parameters);
    }
}
