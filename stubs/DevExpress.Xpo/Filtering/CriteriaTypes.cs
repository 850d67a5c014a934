// Stand-in helper of the DevExpress criteria language: the type of the value a criteria gives for
// objects of a class, found by reflection (for XPO's CriteriaTypeResolver.ResolveType, which
// AXView uses to build its column descriptors).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DevExpress.Data.Filtering.Helpers
{
    internal static class CriteriaTypes
    {
        /// <summary>The type of the criteria's value on objects of the given class.</summary>
        internal static Type Resolve(Type classType, CriteriaOperator criteria)
        {
            return Resolve(criteria, new List<Type> { classType });
        }

        // scope[0] is the class the criteria runs on, scope[1] the one "^." reaches, and so on.
        static Type Resolve(CriteriaOperator op, List<Type> scope)
        {
            switch (op)
            {
                case null:
                    return typeof(object);
                case OperandProperty p:
                    return PathType(p.PropertyName, scope);
                case OperandValue v:
                    return v.Value?.GetType() ?? typeof(object);
                case BinaryOperator b:
                    switch (b.OperatorType)
                    {
                        case BinaryOperatorType.Equal: case BinaryOperatorType.NotEqual: case BinaryOperatorType.Greater:
                        case BinaryOperatorType.Less: case BinaryOperatorType.LessOrEqual: case BinaryOperatorType.GreaterOrEqual:
                        case BinaryOperatorType.Like:
                            return typeof(bool);
                        default:
                            return Promote(b.OperatorType, Resolve(b.LeftOperand, scope), Resolve(b.RightOperand, scope));
                    }
                case UnaryOperator u:
                    return u.OperatorType == UnaryOperatorType.Not || u.OperatorType == UnaryOperatorType.IsNull ? typeof(bool) : Resolve(u.Operand, scope);
                case GroupOperator _:
                case InOperator _:
                case BetweenOperator _:
                    return typeof(bool);
                case FunctionOperator f:
                    return FunctionType(f, scope);
                case AggregateOperand a:
                    {
                        var element = a.IsTopLevel ? scope[0] : ElementType(PathType(a.CollectionProperty.PropertyName, scope));
                        return AggregateType(a.AggregateType, a.AggregatedExpression, element, scope);
                    }
                case JoinOperand j:
                    return AggregateType(j.AggregateType, j.AggregatedExpression, FindClass(scope[0], j.JoinTypeName), scope);
            }
            return typeof(object);
        }

        static Type AggregateType(Aggregate aggregate, CriteriaOperator expression, Type element, List<Type> scope)
        {
            switch (aggregate)
            {
                case Aggregate.Exists: return typeof(bool);
                case Aggregate.Count: return typeof(int);
                case Aggregate.Custom: return typeof(object);
            }
            var inner = new List<Type> { element };
            inner.AddRange(scope);
            var type = ReferenceEquals(expression, null) ? element ?? typeof(object) : Resolve(expression, inner);
            if (aggregate == Aggregate.Avg)
                return Underlying(type) == typeof(decimal) ? typeof(decimal) : typeof(double);
            return type;
        }

        static Type FunctionType(FunctionOperator f, List<Type> scope)
        {
            var ops = f.Operands;
            Type First() => ops.Count > 0 ? Resolve(ops[0], scope) : typeof(object);
            switch (f.OperatorType)
            {
                case FunctionOperatorType.Iif:
                    {
                        // The first result that is not a bare null tells the type.
                        for (int i = 1; i < ops.Count; i += 2)
                            if (!(ops[i] is OperandValue v && v.Value == null)) return Resolve(ops[i], scope);
                        return ops.Count % 2 == 1 ? Resolve(ops[ops.Count - 1], scope) : typeof(object);
                    }
                case FunctionOperatorType.IsNull:
                    return ops.Count == 1 ? typeof(bool) : First();
                case FunctionOperatorType.Custom:
                case FunctionOperatorType.CustomNonDeterministic:
                    {
                        var name = (ops.FirstOrDefault() as OperandValue)?.Value as string;
                        var function = name == null ? null : CriteriaOperator.GetCustomFunction(name);
                        return function?.ResultType(ops.Skip(1).Select(o => Resolve(o, scope)).ToArray()) ?? typeof(object);
                    }
                case FunctionOperatorType.Trim: case FunctionOperatorType.Substring: case FunctionOperatorType.Upper: case FunctionOperatorType.Lower:
                case FunctionOperatorType.Concat: case FunctionOperatorType.ToStr: case FunctionOperatorType.Replace:
                case FunctionOperatorType.PadLeft: case FunctionOperatorType.PadRight:
                    return typeof(string);
                case FunctionOperatorType.Len: case FunctionOperatorType.CharIndex: case FunctionOperatorType.Sign: case FunctionOperatorType.ToInt:
                case FunctionOperatorType.GetYear: case FunctionOperatorType.GetMonth: case FunctionOperatorType.GetDay: case FunctionOperatorType.GetHour:
                case FunctionOperatorType.GetMinute: case FunctionOperatorType.GetSecond: case FunctionOperatorType.GetDayOfWeek: case FunctionOperatorType.GetDayOfYear:
                case FunctionOperatorType.DateDiffDay: case FunctionOperatorType.DateDiffMonth: case FunctionOperatorType.DateDiffYear:
                case FunctionOperatorType.DateDiffHour: case FunctionOperatorType.DateDiffMinute: case FunctionOperatorType.DateDiffSecond:
                    return typeof(int);
                case FunctionOperatorType.Contains: case FunctionOperatorType.StartsWith: case FunctionOperatorType.EndsWith:
                case FunctionOperatorType.IsNullOrEmpty: case FunctionOperatorType.IsExactType: case FunctionOperatorType.IsInstanceOfType:
                case FunctionOperatorType.FullTextContains: case FunctionOperatorType.In:
                    return typeof(bool);
                case FunctionOperatorType.ToLong: return typeof(long);
                case FunctionOperatorType.ToFloat: return typeof(float);
                case FunctionOperatorType.ToDouble: case FunctionOperatorType.Power: case FunctionOperatorType.Sqrt: return typeof(double);
                case FunctionOperatorType.ToDecimal: return typeof(decimal);
                case FunctionOperatorType.GetTimeOfDay: return typeof(TimeSpan);
                case FunctionOperatorType.LocalDateTimeToday: case FunctionOperatorType.LocalDateTimeNow: case FunctionOperatorType.LocalDateTimeTomorrow:
                case FunctionOperatorType.LocalDateTimeYesterday: case FunctionOperatorType.Now: case FunctionOperatorType.Today: case FunctionOperatorType.UtcNow:
                case FunctionOperatorType.GetDate: case FunctionOperatorType.AddDays: case FunctionOperatorType.AddMonths: case FunctionOperatorType.AddYears:
                case FunctionOperatorType.AddHours: case FunctionOperatorType.AddMinutes: case FunctionOperatorType.AddSeconds:
                    return typeof(DateTime);
                default:
                    // Abs, Round, Floor, Ceiling, Max, Min keep their operand's type.
                    return First();
            }
        }

        /// <summary>The result type of arithmetic, as in C#: text for text, then double, decimal, long, int.</summary>
        static Type Promote(BinaryOperatorType type, Type left, Type right)
        {
            Type l = Underlying(left), r = Underlying(right);
            if (type == BinaryOperatorType.Plus && (l == typeof(string) || r == typeof(string))) return typeof(string);
            if (l == typeof(DateTime) && r == typeof(DateTime)) return typeof(TimeSpan);
            if (l == typeof(DateTime) || l == typeof(TimeSpan)) return l;
            if (l == typeof(double) || r == typeof(double) || l == typeof(float) || r == typeof(float)) return typeof(double);
            if (l == typeof(decimal) || r == typeof(decimal)) return typeof(decimal);
            if (l == typeof(long) || r == typeof(long)) return typeof(long);
            if (IsInteger(l) && IsInteger(r)) return typeof(int);
            return l == typeof(object) ? r : l;
        }

        static bool IsInteger(Type t)
        {
            return t == typeof(int) || t == typeof(short) || t == typeof(byte) || t == typeof(sbyte) || t == typeof(ushort) || t.IsEnum;
        }

        static Type Underlying(Type t)
        {
            return Nullable.GetUnderlyingType(t) ?? t;
        }

        static int Ups(ref string path)
        {
            int ups = 0;
            while (path.StartsWith("^."))
            {
                ups++;
                path = path.Substring(2);
            }
            return ups;
        }

        /// <summary>Walks a path over the public properties; an unknown class or member gives object.</summary>
        static Type PathType(string path, List<Type> scope)
        {
            if (string.IsNullOrEmpty(path)) return scope[0] ?? typeof(object);
            int ups = Ups(ref path);
            if (ups >= scope.Count || scope[ups] == null) return typeof(object);
            Type type = scope[ups];
            var parts = path.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                string name = parts[i].Trim();
                if (i == 0 && name == "This") continue;
                if (type == typeof(object)) return type;
                var property = FindProperty(type, name);
                if (property == null)
                    throw new InvalidOperationException("Property '" + name + "' not found in '" + type.FullName + "'.");
                type = property.PropertyType;
            }
            return type;
        }

        static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null) return property;
            }
            return null;
        }

        /// <summary>The element type of a collection type (XPCollection&lt;T&gt;, IEnumerable&lt;T&gt;); object when it does not say.</summary>
        static Type ElementType(Type collectionType)
        {
            for (var t = collectionType; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericArguments().Length == 1 && typeof(IEnumerable).IsAssignableFrom(t))
                    return t.GetGenericArguments()[0];
            var enumerable = collectionType.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable?.GetGenericArguments()[0] ?? typeof(object);
        }

        /// <summary>A class named in "[&lt;Name&gt;]", by full or short name, looked for first beside the context class.</summary>
        static Type FindClass(Type context, string className)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .OrderBy(a => context != null && a == context.Assembly ? 0 : 1);
            foreach (var assembly in assemblies)
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                var found = types.FirstOrDefault(t => t.FullName == className) ?? types.FirstOrDefault(t => t.Name == className && t.IsClass);
                if (found != null) return found;
            }
            return null;
        }
    }
}
