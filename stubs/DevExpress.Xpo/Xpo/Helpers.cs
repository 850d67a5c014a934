// Stand-in for DevExpress XPO (not served here): DevExpress.Xpo.Helpers — the per-object store of
// member values that the project reads raw, a session's sets of objects to save or delete, and a
// look into its identity map.
using System.Collections.Generic;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo.Helpers
{
    public interface IXPCustomPropertyStore
    {
        object GetCustomPropertyValue(XPMemberInfo property);
        void SetCustomPropertyValue(XPMemberInfo property, object theValue);
    }
}

namespace DevExpress.Xpo.Helpers
{
    /// <summary>Looks into a session's identity map.</summary>
    public static class SessionIdentityMap
    {
        public static object GetLoadedObjectByKey(Session session, XPClassInfo classInfo, object key) =>
            session.GetLoadedObjectByKey(classInfo, key);
    }
}

namespace DevExpress.Xpo.Helpers
{
    /// <summary>A session's own set of objects to save (or delete); clearing it forgets them.</summary>
    public class ObjectSet : List<PersistentBase>
    {
    }
}

namespace DevExpress.Xpo.Helpers
{
    using System;
    using System.Linq;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo.Metadata.Helpers;

    /// <summary>The type a criteria expression gives when evaluated on objects of a class.</summary>
    public static class CriteriaTypeResolver
    {
        public static Type ResolveType(XPClassInfo classInfo, CriteriaOperator expression)
        {
            switch (expression)
            {
                case null:
                    return typeof(object);
                case OperandProperty property:
                    {
                        if (property.PropertyName == "This") return classInfo.ClassType;
                        var path = MemberInfoCollection.ParsePath(classInfo, property.PropertyName);
                        return path.Count == 0 ? typeof(object) : path[path.Count - 1].MemberType;
                    }
                case OperandValue value:
                    return value.Value?.GetType() ?? typeof(object);
                case AggregateOperand aggregate:
                    {
                        if (aggregate.AggregateType == Aggregate.Count) return typeof(int);
                        if (aggregate.AggregateType == Aggregate.Exists) return typeof(bool);
                        var element = aggregate.IsTopLevel ? classInfo
                            : MemberInfoCollection.ParsePath(classInfo, aggregate.CollectionProperty.PropertyName).LastOrDefault()?.CollectionElementType;
                        var type = element == null ? typeof(object) : ResolveType(element, aggregate.AggregatedExpression);
                        return aggregate.AggregateType == Aggregate.Avg && IsInteger(type) ? typeof(double) : type;
                    }
                case JoinOperand join:
                    return join.AggregateType == Aggregate.Count ? typeof(int)
                        : join.AggregateType == Aggregate.Exists ? typeof(bool) : typeof(object);
                case BinaryOperator binary:
                    return binary.OperatorType >= BinaryOperatorType.BitwiseAnd ? ResolveType(classInfo, binary.LeftOperand) : typeof(bool);
                case UnaryOperator unary:
                    return unary.OperatorType == UnaryOperatorType.Not || unary.OperatorType == UnaryOperatorType.IsNull
                        ? typeof(bool) : ResolveType(classInfo, unary.Operand);
                case FunctionOperator function:
                    return ResolveFunction(classInfo, function);
                default:
                    return typeof(bool);
            }
        }

        private static bool IsInteger(Type t) => t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte);

        private static Type ResolveFunction(XPClassInfo classInfo, FunctionOperator function)
        {
            Type Operand(int i) => function.Operands.Count > i ? ResolveType(classInfo, function.Operands[i]) : typeof(object);
            switch (function.OperatorType)
            {
                case FunctionOperatorType.Iif:
                    return Operand(1);
                case FunctionOperatorType.IsNull:
                    return function.Operands.Count > 1 ? Operand(1) : typeof(bool);
                case FunctionOperatorType.Trim: case FunctionOperatorType.Substring: case FunctionOperatorType.Upper:
                case FunctionOperatorType.Lower: case FunctionOperatorType.Concat: case FunctionOperatorType.ToStr:
                case FunctionOperatorType.Replace: case FunctionOperatorType.PadLeft: case FunctionOperatorType.PadRight:
                    return typeof(string);
                case FunctionOperatorType.Len: case FunctionOperatorType.CharIndex: case FunctionOperatorType.ToInt:
                case FunctionOperatorType.GetYear: case FunctionOperatorType.GetMonth: case FunctionOperatorType.GetDay:
                case FunctionOperatorType.GetHour: case FunctionOperatorType.GetMinute: case FunctionOperatorType.GetSecond:
                case FunctionOperatorType.GetDayOfYear: case FunctionOperatorType.DateDiffDay: case FunctionOperatorType.DateDiffMonth:
                case FunctionOperatorType.DateDiffYear: case FunctionOperatorType.DateDiffHour: case FunctionOperatorType.DateDiffMinute:
                case FunctionOperatorType.DateDiffSecond: case FunctionOperatorType.Sign:
                    return typeof(int);
                case FunctionOperatorType.ToLong: return typeof(long);
                case FunctionOperatorType.ToFloat: return typeof(float);
                case FunctionOperatorType.ToDouble: case FunctionOperatorType.Sqrt: case FunctionOperatorType.Power: return typeof(double);
                case FunctionOperatorType.ToDecimal: return typeof(decimal);
                case FunctionOperatorType.GetDayOfWeek: return typeof(DayOfWeek);
                case FunctionOperatorType.GetTimeOfDay: return typeof(TimeSpan);
                case FunctionOperatorType.LocalDateTimeToday: case FunctionOperatorType.LocalDateTimeNow: case FunctionOperatorType.LocalDateTimeTomorrow:
                case FunctionOperatorType.LocalDateTimeYesterday: case FunctionOperatorType.Now: case FunctionOperatorType.Today:
                case FunctionOperatorType.UtcNow: case FunctionOperatorType.GetDate: case FunctionOperatorType.AddDays:
                case FunctionOperatorType.AddMonths: case FunctionOperatorType.AddYears: case FunctionOperatorType.AddHours:
                case FunctionOperatorType.AddMinutes: case FunctionOperatorType.AddSeconds:
                    return typeof(DateTime);
                case FunctionOperatorType.Abs: case FunctionOperatorType.Round: case FunctionOperatorType.Floor:
                case FunctionOperatorType.Ceiling: case FunctionOperatorType.Max: case FunctionOperatorType.Min:
                    return Operand(0);
                case FunctionOperatorType.Custom: case FunctionOperatorType.CustomNonDeterministic: case FunctionOperatorType.None:
                    return typeof(object);
                default:
                    return typeof(bool);
            }
        }
    }
}
