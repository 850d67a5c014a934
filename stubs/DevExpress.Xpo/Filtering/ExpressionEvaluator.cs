// Stand-in for DevExpress.Data.Filtering.Helpers.ExpressionEvaluator: evaluates a criteria tree on
// objects, reading their properties by reflection (paths null-safe, ^. for the enclosing object),
// aggregates over collections and classes, functions and registered custom functions. Text is
// compared ignoring case (as the program's SQL Server collation does), numbers across their types,
// enums as numbers, persistent objects by key.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace DevExpress.Data.Filtering.Helpers
{
    /// <summary>
    /// Evaluates a criteria tree on in-memory objects by recursing through it. A chain of Frame
    /// objects holds the current object and the objects it was reached from. Members are read
    /// through the optional hook first, then the descriptor, then cached reflection. Built-in
    /// functions go through a static switch. Unlike DevExpress's ExpressionEvaluator, which has an
    /// overload with a case-sensitivity flag and compares text case-sensitively by default, neither
    /// constructor here takes such a flag. Equality, ordering, Like and
    /// Contains/StartsWith/EndsWith always ignore case.
    /// </summary>
    public class ExpressionEvaluator
    {
        public ExpressionEvaluator(PropertyDescriptorCollection properties, CriteriaOperator criteria)
            : this(new EvaluatorContextDescriptorDefault(properties), criteria)
        {
        }

        public ExpressionEvaluator(EvaluatorContextDescriptor descriptor, CriteriaOperator criteria)
        {
            Descriptor = descriptor ?? new EvaluatorContextDescriptorDefault((Type)null);
            Criteria = criteria;
        }

        internal EvaluatorContextDescriptor Descriptor { get; }

        internal CriteriaOperator Criteria { get; }

        public object Evaluate(object theObject)
        {
            return new CriteriaEvaluation(Descriptor, null).Evaluate(Criteria, new Frame(theObject, null));
        }

        /// <summary>True when the criteria gives true for the object (null counts as false).</summary>
        public bool Fit(object theObject)
        {
            return CriteriaEvaluation.ToBool(Evaluate(theObject)) == true;
        }

        /// <summary>
        /// For the XPO half of this stand-in (Session.Evaluate): top-level aggregates such as
        /// "Max(Oid)" or new AggregateOperand("", "Oid", Aggregate.Max) range over the given objects.
        /// </summary>
        internal object EvaluateOnObjects(IEnumerable objects)
        {
            return new CriteriaEvaluation(Descriptor, objects).Evaluate(Criteria, new Frame(null, null));
        }
    }

    /// <summary>
    /// What the evaluator needs from the XPO half of this stand-in (same assembly); each hook is
    /// optional and left null means plain reflection.
    /// </summary>
    internal static class EvaluatorHooks
    {
        /// <summary>Reads a member of a persistent object (e.g. through its XPClassInfo); returns false when the object has no such member.</summary>
        internal delegate bool MemberReader(object source, string memberName, out object value);

        internal static MemberReader ReadMember;

        /// <summary>The key value of a persistent object (compared with plain keys: "Oid = ^.Doklad"); null when it is not one.</summary>
        internal static Func<object, object> KeyOf;

        /// <summary>All objects of the named class ("[&lt;Uzivatel&gt;][...]") seen from the session of the given object.</summary>
        internal static Func<object, string, IEnumerable> JoinObjects;
    }

    /// <summary>How the evaluator reads members of the objects it is given.</summary>
    public abstract class EvaluatorContextDescriptor
    {
        /// <summary>The value of one member (one step of a path) of a non-null object.</summary>
        internal abstract object GetPropertyValue(object source, string propertyName);
    }

    /// <summary>Reads public properties by reflection on the object's own type.</summary>
    public class EvaluatorContextDescriptorDefault : EvaluatorContextDescriptor
    {
        static readonly ConcurrentDictionary<Tuple<Type, string>, Func<object, object>> getters = new ConcurrentDictionary<Tuple<Type, string>, Func<object, object>>();

        readonly PropertyDescriptorCollection properties;

        /// <summary>
        /// The type is only stored. With this constructor the properties field stays null, so every
        /// lookup falls to reflection on each object's own runtime type. DevExpress instead builds
        /// its member lookup from the type it is given.
        /// </summary>
        public EvaluatorContextDescriptorDefault(Type type)
        {
            ObjectType = type;
        }

        public EvaluatorContextDescriptorDefault(PropertyDescriptorCollection properties)
        {
            this.properties = properties;
        }

        internal Type ObjectType { get; }

        internal override object GetPropertyValue(object source, string propertyName)
        {
            var pd = properties?.Find(propertyName, false);
            if (pd != null && pd.ComponentType.IsInstanceOfType(source)) return pd.GetValue(source);
            return ReadByReflection(source, propertyName);
        }

        internal static object ReadByReflection(object source, string propertyName)
        {
            var getter = getters.GetOrAdd(Tuple.Create(source.GetType(), propertyName), key => FindGetter(key.Item1, key.Item2));
            if (getter == null)
                throw new InvalidOperationException("Property '" + propertyName + "' not found in '" + source.GetType().FullName + "'.");
            return getter(source);
        }

        static Func<object, object> FindGetter(Type type, string name)
        {
            foreach (var ignoreCase in new[] { false, true })
            {
                var flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly | (ignoreCase ? BindingFlags.IgnoreCase : 0);
                // The most derived declaration wins (a property hidden with "new").
                for (var t = type; t != null; t = t.BaseType)
                {
                    var property = t.GetProperties(flags).FirstOrDefault(p => string.Equals(p.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)
                                                                            && p.GetIndexParameters().Length == 0 && p.CanRead);
                    if (property != null) return o => property.GetValue(o, null);
                    var field = t.GetFields(flags).FirstOrDefault(f => string.Equals(f.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
                    if (field != null) return o => field.GetValue(o);
                }
            }
            // Members of interfaces implemented explicitly.
            foreach (var iface in type.GetInterfaces())
            {
                var property = iface.GetProperty(name);
                if (property != null && property.GetIndexParameters().Length == 0 && property.CanRead) return o => property.GetValue(o, null);
            }
            return null;
        }
    }

    /// <summary>One object being evaluated and the object it was reached from (for ^.).</summary>
    internal sealed class Frame
    {
        public Frame(object value, Frame parent)
        {
            Value = value;
            Parent = parent;
        }

        public object Value { get; }

        public Frame Parent { get; }
    }

    internal sealed class CriteriaEvaluation
    {
        readonly EvaluatorContextDescriptor descriptor;
        readonly IEnumerable topLevelObjects;

        public CriteriaEvaluation(EvaluatorContextDescriptor descriptor, IEnumerable topLevelObjects)
        {
            this.descriptor = descriptor;
            this.topLevelObjects = topLevelObjects;
        }

        public object Evaluate(CriteriaOperator op, Frame frame)
        {
            switch (op)
            {
                case null:
                    return null;
                case OperandProperty p:
                    return ReadPath(p.PropertyName, frame);
                case OperandValue v:
                    return v.Value is DBNull ? null : v.Value;
                case GroupOperator g:
                    return EvaluateGroup(g, frame);
                case UnaryOperator u:
                    return EvaluateUnary(u, frame);
                case BinaryOperator b:
                    return EvaluateBinary(b, frame);
                case InOperator i:
                    {
                        object left = Evaluate(i.LeftOperand, frame);
                        foreach (var operand in i.Operands)
                            if (ValuesEqual(left, Evaluate(operand, frame))) return true;
                        return false;
                    }
                case BetweenOperator bt:
                    {
                        object test = Evaluate(bt.TestExpression, frame);
                        int? lower = Compare(test, Evaluate(bt.BeginExpression, frame));
                        int? upper = Compare(test, Evaluate(bt.EndExpression, frame));
                        if (lower == null || upper == null) return null;
                        return lower >= 0 && upper <= 0;
                    }
                case FunctionOperator f:
                    return EvaluateFunction(f, frame);
                case AggregateOperand a:
                    {
                        IEnumerable source;
                        if (a.IsTopLevel)
                        {
                            source = topLevelObjects;
                            if (source == null)
                                throw new InvalidOperationException("Aggregate '" + a + "' has no collection to run over.");
                        }
                        else
                        {
                            source = ReadPath(a.CollectionProperty.PropertyName, frame) as IEnumerable;
                        }
                        if (a.AggregateType == Aggregate.Custom)
                            return EvaluateCustomAggregate(source, a, frame);
                        return EvaluateAggregate(source, a.Condition, a.AggregateType, a.AggregatedExpression, frame);
                    }
                case JoinOperand j:
                    {
                        var join = EvaluatorHooks.JoinObjects;
                        object context = null;
                        for (var f = frame; f != null && context == null; f = f.Parent) context = f.Value;
                        if (context == null && topLevelObjects != null) context = topLevelObjects.Cast<object>().FirstOrDefault();
                        var source = join?.Invoke(context, j.JoinTypeName);
                        if (source == null)
                            throw new NotSupportedException("Criteria '[<" + j.JoinTypeName + ">]' needs the objects of class " + j.JoinTypeName + " from an XPO session.");
                        return EvaluateAggregate(source, j.Condition, j.AggregateType, j.AggregatedExpression, frame);
                    }
            }
            throw new NotSupportedException("Criteria operator '" + op.GetType().Name + "' cannot be evaluated on objects.");
        }

        // ---- properties ----

        object ReadPath(string path, Frame frame)
        {
            if (string.IsNullOrEmpty(path)) return frame?.Value;
            while (path.StartsWith("^.", StringComparison.Ordinal))
            {
                frame = frame?.Parent;
                path = path.Substring(2);
            }
            if (frame == null) return null;
            object value = frame.Value;
            var parts = path.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                if (value == null) return null;
                string name = parts[i].Trim();
                if (i == 0 && name == "This") continue;
                value = ReadMember(value, name);
                if (value is DBNull) value = null;
            }
            return value;
        }

        object ReadMember(object source, string name)
        {
            var hook = EvaluatorHooks.ReadMember;
            if (hook != null && hook(source, name, out object value)) return value;
            return descriptor.GetPropertyValue(source, name);
        }

        // ---- logic ----

        internal static bool? ToBool(object value)
        {
            switch (value)
            {
                case null: return null;
                case bool b: return b;
                case DBNull _: return null;
            }
            if (IsNumeric(value)) return Convert.ToDecimal(value, CultureInfo.InvariantCulture) != 0m;
            if (value is string s && bool.TryParse(s, out bool parsed)) return parsed;
            throw new InvalidOperationException("Value '" + value + "' (" + value.GetType().Name + ") is not a condition.");
        }

        object EvaluateGroup(GroupOperator g, Frame frame)
        {
            bool and = g.OperatorType == GroupOperatorType.And;
            bool sawNull = false;
            foreach (var operand in g.Operands)
            {
                if (ReferenceEquals(operand, null)) continue;
                bool? value = ToBool(Evaluate(operand, frame));
                if (value == null) { sawNull = true; continue; }
                if (and && value == false) return false;
                if (!and && value == true) return true;
            }
            if (sawNull) return null;
            return and;
        }

        object EvaluateUnary(UnaryOperator u, Frame frame)
        {
            object value = Evaluate(u.Operand, frame);
            switch (u.OperatorType)
            {
                case UnaryOperatorType.IsNull:
                    return value == null;
                case UnaryOperatorType.Not:
                    {
                        bool? b = ToBool(value);
                        return b == null ? (object)null : !b.Value;
                    }
                case UnaryOperatorType.Plus:
                    return value;
                case UnaryOperatorType.Minus:
                    if (value == null) return null;
                    return Arithmetic(BinaryOperatorType.Minus, 0, value);
                default:
                    if (value == null) return null;
                    if (value is long l) return ~l;
                    return ~Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
        }

        object EvaluateBinary(BinaryOperator b, Frame frame)
        {
            object left = Evaluate(b.LeftOperand, frame);
            object right = Evaluate(b.RightOperand, frame);
            switch (b.OperatorType)
            {
                case BinaryOperatorType.Equal: return ValuesEqual(left, right);
                case BinaryOperatorType.NotEqual: return !ValuesEqual(left, right);
                case BinaryOperatorType.Greater: return Ordered(left, right, c => c > 0);
                case BinaryOperatorType.GreaterOrEqual: return Ordered(left, right, c => c >= 0);
                case BinaryOperatorType.Less: return Ordered(left, right, c => c < 0);
                case BinaryOperatorType.LessOrEqual: return Ordered(left, right, c => c <= 0);
                case BinaryOperatorType.Like: return Like(left, right);
                case BinaryOperatorType.BitwiseAnd when left is bool la && right is bool ra: return la & ra;
                case BinaryOperatorType.BitwiseOr when left is bool lo && right is bool ro: return lo | ro;
                default: return Arithmetic(b.OperatorType, left, right);
            }
        }

        object Ordered(object left, object right, Func<int, bool> test)
        {
            int? c = Compare(left, right);
            return c == null ? (object)null : test(c.Value);
        }

        static readonly ConcurrentDictionary<string, Regex> likePatterns = new ConcurrentDictionary<string, Regex>();

        /// <summary>SQL Like: % any run of characters, _ one character; case is ignored as on the database.</summary>
        static object Like(object value, object pattern)
        {
            if (value == null || pattern == null) return null;
            string p = Convert.ToString(pattern, CultureInfo.InvariantCulture);
            if (likePatterns.Count > 1000) likePatterns.Clear();
            var regex = likePatterns.GetOrAdd(p, key =>
            {
                var sb = new StringBuilder("^");
                foreach (char ch in key)
                {
                    if (ch == '%') sb.Append(".*");
                    else if (ch == '_') sb.Append('.');
                    else sb.Append(Regex.Escape(ch.ToString()));
                }
                sb.Append('$');
                return new Regex(sb.ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
            });
            return regex.IsMatch(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        // ---- values ----

        internal static bool IsNumeric(object value)
        {
            switch (Type.GetTypeCode(value?.GetType()))
            {
                case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    return !(value is Enum);
            }
            return false;
        }

        /// <summary>Strings, numbers, dates and the like; anything else (a persistent object) is an entity.</summary>
        static bool IsPlainValue(object value)
        {
            return value is IConvertible || value is Guid || value is TimeSpan || value is DateTimeOffset || value is byte[];
        }

        static object KeyOf(object entity)
        {
            return EvaluatorHooks.KeyOf?.Invoke(entity);
        }

        /// <summary>Brings two values to a form in which they can be compared: enums as numbers, entities by key, strings converted to the other side's type.</summary>
        static void Align(ref object a, ref object b)
        {
            if (a is Enum && b is Enum && a.GetType() == b.GetType()) return;
            if (a is Enum && b is string) { a = a.ToString(); return; }
            if (b is Enum && a is string) { b = b.ToString(); return; }
            if (a is Enum) a = Convert.ToInt64(a, CultureInfo.InvariantCulture);
            if (b is Enum) b = Convert.ToInt64(b, CultureInfo.InvariantCulture);
            bool plainA = IsPlainValue(a), plainB = IsPlainValue(b);
            if (!plainA && plainB) a = KeyOf(a) ?? a;
            else if (plainA && !plainB) b = KeyOf(b) ?? b;
            if (a is char ca) a = ca.ToString();
            if (b is char cb) b = cb.ToString();
            if (a is bool && IsNumeric(b)) a = (bool)a ? 1 : 0;
            else if (b is bool && IsNumeric(a)) b = (bool)b ? 1 : 0;
            if (a is string sa && !(b is string) && IsPlainValue(b)) a = ConvertText(sa, b.GetType()) ?? a;
            else if (b is string sb && !(a is string) && IsPlainValue(a)) b = ConvertText(sb, a.GetType()) ?? b;
        }

        static object ConvertText(string text, Type type)
        {
            try
            {
                if (type == typeof(Guid)) return new Guid(text);
                if (type == typeof(TimeSpan)) return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                return null;
            }
        }

        internal static bool ValuesEqual(object a, object b)
        {
            if (a is DBNull) a = null;
            if (b is DBNull) b = null;
            if (a == null || b == null) return a == null && b == null;
            if (ReferenceEquals(a, b)) return true;
            if (!IsPlainValue(a) && !IsPlainValue(b))
            {
                if (!(a.GetType().IsInstanceOfType(b) || b.GetType().IsInstanceOfType(a))) return a.Equals(b);
                object ka = KeyOf(a), kb = KeyOf(b);
                if (ka != null && kb != null) return ValuesEqual(ka, kb);
                return a.Equals(b);
            }
            Align(ref a, ref b);
            if (IsNumeric(a) && IsNumeric(b)) return CompareNumbers(a, b) == 0;
            if (a is string s1 && b is string s2) return string.Equals(s1, s2, StringComparison.OrdinalIgnoreCase);
            if (a.GetType() == b.GetType()) return a.Equals(b);
            if (a is IComparable ca)
            {
                try { return ca.CompareTo(b) == 0; }
                catch (ArgumentException) { return false; }
            }
            return a.Equals(b);
        }

        /// <summary>Order of two values; null when either is null or they cannot be ordered.</summary>
        internal static int? Compare(object a, object b)
        {
            if (a is DBNull) a = null;
            if (b is DBNull) b = null;
            if (a == null || b == null) return null;
            Align(ref a, ref b);
            if (IsNumeric(a) && IsNumeric(b)) return CompareNumbers(a, b);
            if (a is string s1 && b is string s2) return string.Compare(s1, s2, StringComparison.CurrentCultureIgnoreCase);
            if (a is IComparable ca)
            {
                try { return ca.CompareTo(b); }
                catch (ArgumentException) { }
            }
            throw new InvalidOperationException("Values '" + a + "' (" + a.GetType().Name + ") and '" + b + "' (" + b.GetType().Name + ") cannot be compared.");
        }

        static int CompareNumbers(object a, object b)
        {
            switch (NumberKind(a, b))
            {
                case TypeCode.Double: return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
                case TypeCode.Decimal: return Convert.ToDecimal(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(b, CultureInfo.InvariantCulture));
                case TypeCode.UInt64: return Convert.ToUInt64(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToUInt64(b, CultureInfo.InvariantCulture));
                default: return Convert.ToInt64(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToInt64(b, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>The type two numbers are brought to, as in C#: double, decimal, long or int.</summary>
        static TypeCode NumberKind(object a, object b)
        {
            var ta = Type.GetTypeCode(a.GetType());
            var tb = Type.GetTypeCode(b.GetType());
            if (ta == TypeCode.Double || ta == TypeCode.Single || tb == TypeCode.Double || tb == TypeCode.Single) return TypeCode.Double;
            if (ta == TypeCode.Decimal || tb == TypeCode.Decimal) return TypeCode.Decimal;
            if (ta == TypeCode.UInt64 && tb == TypeCode.UInt64) return TypeCode.UInt64;
            if (ta == TypeCode.Int64 || tb == TypeCode.Int64 || ta == TypeCode.UInt32 || tb == TypeCode.UInt32 || ta == TypeCode.UInt64 || tb == TypeCode.UInt64) return TypeCode.Int64;
            return TypeCode.Int32;
        }

        internal static object Arithmetic(BinaryOperatorType type, object a, object b)
        {
            if (a is DBNull) a = null;
            if (b is DBNull) b = null;
            if (a == null || b == null) return null;
            if (type == BinaryOperatorType.Plus && (a is string || b is string))
                return Convert.ToString(a, CultureInfo.InvariantCulture) + Convert.ToString(b, CultureInfo.InvariantCulture);
            if (a is DateTime da)
            {
                if (b is DateTime db && type == BinaryOperatorType.Minus) return da - db;
                if (b is TimeSpan tb) return type == BinaryOperatorType.Minus ? da - tb : da + tb;
            }
            if (a is TimeSpan ta && b is TimeSpan tb2)
                return type == BinaryOperatorType.Minus ? ta - tb2 : ta + tb2;
            if (a is Enum) a = Convert.ToInt64(a, CultureInfo.InvariantCulture);
            if (b is Enum) b = Convert.ToInt64(b, CultureInfo.InvariantCulture);
            if (a is bool ba) a = ba ? 1 : 0;
            if (b is bool bb) b = bb ? 1 : 0;
            if (!IsNumeric(a) || !IsNumeric(b))
                throw new InvalidOperationException("Operator " + type + " cannot take '" + a + "' (" + a.GetType().Name + ") and '" + b + "' (" + b.GetType().Name + ").");
            switch (NumberKind(a, b))
            {
                case TypeCode.Double:
                    {
                        double x = Convert.ToDouble(a, CultureInfo.InvariantCulture), y = Convert.ToDouble(b, CultureInfo.InvariantCulture);
                        switch (type)
                        {
                            case BinaryOperatorType.Plus: return x + y;
                            case BinaryOperatorType.Minus: return x - y;
                            case BinaryOperatorType.Multiply: return x * y;
                            case BinaryOperatorType.Divide: return x / y;
                            case BinaryOperatorType.Modulo: return x % y;
                        }
                        break;
                    }
                case TypeCode.Decimal:
                    {
                        decimal x = Convert.ToDecimal(a, CultureInfo.InvariantCulture), y = Convert.ToDecimal(b, CultureInfo.InvariantCulture);
                        switch (type)
                        {
                            case BinaryOperatorType.Plus: return x + y;
                            case BinaryOperatorType.Minus: return x - y;
                            case BinaryOperatorType.Multiply: return x * y;
                            case BinaryOperatorType.Divide: return x / y;
                            case BinaryOperatorType.Modulo: return x % y;
                        }
                        break;
                    }
                case TypeCode.Int32:
                    {
                        int x = Convert.ToInt32(a, CultureInfo.InvariantCulture), y = Convert.ToInt32(b, CultureInfo.InvariantCulture);
                        switch (type)
                        {
                            case BinaryOperatorType.Plus: return x + y;
                            case BinaryOperatorType.Minus: return x - y;
                            case BinaryOperatorType.Multiply: return x * y;
                            case BinaryOperatorType.Divide: return x / y;
                            case BinaryOperatorType.Modulo: return x % y;
                            case BinaryOperatorType.BitwiseAnd: return x & y;
                            case BinaryOperatorType.BitwiseOr: return x | y;
                            case BinaryOperatorType.BitwiseXor: return x ^ y;
                        }
                        break;
                    }
                default:
                    {
                        long x = Convert.ToInt64(a, CultureInfo.InvariantCulture), y = Convert.ToInt64(b, CultureInfo.InvariantCulture);
                        switch (type)
                        {
                            case BinaryOperatorType.Plus: return x + y;
                            case BinaryOperatorType.Minus: return x - y;
                            case BinaryOperatorType.Multiply: return x * y;
                            case BinaryOperatorType.Divide: return x / y;
                            case BinaryOperatorType.Modulo: return x % y;
                            case BinaryOperatorType.BitwiseAnd: return x & y;
                            case BinaryOperatorType.BitwiseOr: return x | y;
                            case BinaryOperatorType.BitwiseXor: return x ^ y;
                        }
                        break;
                    }
            }
            throw new InvalidOperationException("Operator " + type + " cannot take numbers.");
        }

        // ---- aggregates ----

        object EvaluateAggregate(IEnumerable source, CriteriaOperator condition, Aggregate aggregate, CriteriaOperator expression, Frame frame)
        {
            var items = new List<object>();
            if (source != null)
            {
                foreach (var item in source)
                {
                    if (!ReferenceEquals(condition, null) && ToBool(Evaluate(condition, new Frame(item, frame))) != true) continue;
                    items.Add(item);
                    if (aggregate == Aggregate.Exists) return true;
                }
            }
            switch (aggregate)
            {
                case Aggregate.Exists:
                    return false;
                case Aggregate.Count:
                    return items.Count;
                case Aggregate.Single:
                    {
                        // Several matches give the first, as the database's top-1 query does.
                        if (items.Count == 0) return null;
                        return ReferenceEquals(expression, null) ? items[0] : Evaluate(expression, new Frame(items[0], frame));
                    }
            }
            var values = new List<object>();
            foreach (var item in items)
            {
                object value = ReferenceEquals(expression, null) ? item : Evaluate(expression, new Frame(item, frame));
                if (value != null && !(value is DBNull)) values.Add(value);
            }
            if (values.Count == 0) return null;
            switch (aggregate)
            {
                case Aggregate.Sum:
                    return values.Aggregate((x, y) => Arithmetic(BinaryOperatorType.Plus, x, y));
                case Aggregate.Avg:
                    {
                        object sum = values.Aggregate((x, y) => Arithmetic(BinaryOperatorType.Plus, x, y));
                        if (sum is decimal m) return m / values.Count;
                        if (sum is TimeSpan ts) return TimeSpan.FromTicks(ts.Ticks / values.Count);
                        return Convert.ToDouble(sum, CultureInfo.InvariantCulture) / values.Count;
                    }
                case Aggregate.Min:
                    return values.Aggregate((x, y) => Compare(y, x) < 0 ? y : x);
                case Aggregate.Max:
                    return values.Aggregate((x, y) => Compare(y, x) > 0 ? y : x);
            }
            throw new NotSupportedException("Aggregate " + aggregate + " cannot be evaluated on objects.");
        }

        /// <summary>A registered custom aggregate fed with its operands' values on each element that meets the condition.</summary>
        object EvaluateCustomAggregate(IEnumerable source, AggregateOperand a, Frame frame)
        {
            var aggregate = CriteriaOperator.GetCustomAggregate(a.CustomAggregateName)
                ?? throw new NotSupportedException("Custom aggregate '" + a.CustomAggregateName + "' is not registered.");
            object context = aggregate.CreateEvaluationContext();
            foreach (var item in source ?? new object[0])
            {
                var itemFrame = new Frame(item, frame);
                if (!ReferenceEquals(a.Condition, null) && ToBool(Evaluate(a.Condition, itemFrame)) != true) continue;
                if (aggregate.Process(context, a.CustomAggregateOperands.Select(x => Evaluate(x, itemFrame)).ToArray())) break;
            }
            return aggregate.GetResult(context);
        }

        // ---- functions ----

        object EvaluateFunction(FunctionOperator f, Frame frame)
        {
            var ops = f.Operands;
            switch (f.OperatorType)
            {
                case FunctionOperatorType.Iif:
                    {
                        int i = 0;
                        for (; i + 1 < ops.Count; i += 2)
                            if (ToBool(Evaluate(ops[i], frame)) == true) return Evaluate(ops[i + 1], frame);
                        return i < ops.Count ? Evaluate(ops[i], frame) : null;
                    }
                case FunctionOperatorType.IsNull:
                    {
                        object first = Evaluate(ops[0], frame);
                        if (ops.Count == 1) return first == null;
                        return first ?? Evaluate(ops[1], frame);
                    }
                case FunctionOperatorType.Custom:
                case FunctionOperatorType.CustomNonDeterministic:
                    {
                        string name = Convert.ToString(Evaluate(ops[0], frame), CultureInfo.InvariantCulture);
                        var function = CriteriaOperator.GetCustomFunction(name);
                        if (function == null) throw new InvalidOperationException("Criteria function '" + name + "' is not registered.");
                        return function.Evaluate(ops.Skip(1).Select(o => Evaluate(o, frame)).ToArray());
                    }
            }
            var args = ops.Select(o => Evaluate(o, frame)).ToArray();
            return Functions.Call(f.OperatorType, args);
        }
    }

    internal static class Functions
    {
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        internal static object Call(FunctionOperatorType type, object[] a)
        {
            switch (type)
            {
                case FunctionOperatorType.IsNullOrEmpty: return a[0] == null || (a[0] as string) == string.Empty;
                case FunctionOperatorType.LocalDateTimeToday:
                case FunctionOperatorType.Today: return DateTime.Today;
                case FunctionOperatorType.LocalDateTimeNow:
                case FunctionOperatorType.Now: return DateTime.Now;
                case FunctionOperatorType.UtcNow: return DateTime.UtcNow;
                case FunctionOperatorType.LocalDateTimeTomorrow: return DateTime.Today.AddDays(1);
                case FunctionOperatorType.LocalDateTimeYesterday: return DateTime.Today.AddDays(-1);
                case FunctionOperatorType.Concat: return string.Concat(a.Select(x => Convert.ToString(x, Invariant)));
                case FunctionOperatorType.IsExactType: return a[0] != null && a[0].GetType().FullName == Convert.ToString(a[1], Invariant);
                case FunctionOperatorType.IsInstanceOfType:
                    {
                        string name = Convert.ToString(a[1], Invariant);
                        for (var t = a[0]?.GetType(); t != null; t = t.BaseType)
                            if (t.FullName == name) return true;
                        return false;
                    }
            }
            // The rest give null for a null operand.
            if (a.Length > 0 && a.Take(RequiredCount(type)).Any(x => x == null)) return null;
            switch (type)
            {
                case FunctionOperatorType.Trim: return Text(a[0]).Trim();
                case FunctionOperatorType.Len: return Text(a[0]).Length;
                case FunctionOperatorType.Substring:
                    {
                        // Past the end of the text gives what is there, as on the database.
                        string text = Text(a[0]);
                        int start = Math.Min(Math.Max(ToInt(a[1]), 0), text.Length);
                        int length = a.Length > 2 ? Math.Min(Math.Max(ToInt(a[2]), 0), text.Length - start) : text.Length - start;
                        return text.Substring(start, length);
                    }
                case FunctionOperatorType.Upper: return Text(a[0]).ToUpper();
                case FunctionOperatorType.Lower: return Text(a[0]).ToLower();
                case FunctionOperatorType.ToStr: return Text(a[0]);
                case FunctionOperatorType.Replace: return Text(a[0]).Replace(Text(a[1]), Text(a[2]) ?? string.Empty);
                case FunctionOperatorType.Contains: return Text(a[0]).IndexOf(Text(a[1]), StringComparison.OrdinalIgnoreCase) >= 0;
                case FunctionOperatorType.StartsWith: return Text(a[0]).StartsWith(Text(a[1]), StringComparison.OrdinalIgnoreCase);
                case FunctionOperatorType.EndsWith: return Text(a[0]).EndsWith(Text(a[1]), StringComparison.OrdinalIgnoreCase);
                case FunctionOperatorType.PadLeft: return a.Length > 2 ? Text(a[0]).PadLeft(ToInt(a[1]), Text(a[2])[0]) : Text(a[0]).PadLeft(ToInt(a[1]));
                case FunctionOperatorType.PadRight: return a.Length > 2 ? Text(a[0]).PadRight(ToInt(a[1]), Text(a[2])[0]) : Text(a[0]).PadRight(ToInt(a[1]));
                case FunctionOperatorType.CharIndex:
                    return a.Length > 2 ? Text(a[1]).IndexOf(Text(a[0]), ToInt(a[2]), StringComparison.Ordinal) : Text(a[1]).IndexOf(Text(a[0]), StringComparison.Ordinal);
                case FunctionOperatorType.FullTextContains:
                    {
                        string text = Text(a[0]);
                        var words = Text(a[1]).Replace("\"", " ").Replace("*", " ").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        return words.All(w => text.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0);
                    }

                case FunctionOperatorType.Abs:
                    switch (a[0])
                    {
                        case decimal m: return Math.Abs(m);
                        case double d: return Math.Abs(d);
                        case float fl: return Math.Abs(fl);
                        case long l: return Math.Abs(l);
                        default: return Math.Abs(ToInt(a[0]));
                    }
                case FunctionOperatorType.Round:
                    {
                        int digits = a.Length > 1 ? ToInt(a[1]) : 0;
                        switch (a[0])
                        {
                            case decimal m: return Math.Round(m, digits, MidpointRounding.AwayFromZero);
                            case double d: return Math.Round(d, digits, MidpointRounding.AwayFromZero);
                            case float fl: return (float)Math.Round(fl, digits, MidpointRounding.AwayFromZero);
                            default: return a[0];
                        }
                    }
                case FunctionOperatorType.Floor:
                    switch (a[0])
                    {
                        case decimal m: return Math.Floor(m);
                        case double d: return Math.Floor(d);
                        case float fl: return (float)Math.Floor(fl);
                        default: return a[0];
                    }
                case FunctionOperatorType.Ceiling:
                    switch (a[0])
                    {
                        case decimal m: return Math.Ceiling(m);
                        case double d: return Math.Ceiling(d);
                        case float fl: return (float)Math.Ceiling(fl);
                        default: return a[0];
                    }
                case FunctionOperatorType.Sign:
                    return a[0] is decimal sm ? Math.Sign(sm) : Math.Sign(Convert.ToDouble(a[0], Invariant));
                case FunctionOperatorType.Power: return Math.Pow(Convert.ToDouble(a[0], Invariant), Convert.ToDouble(a[1], Invariant));
                case FunctionOperatorType.Sqrt: return Math.Sqrt(Convert.ToDouble(a[0], Invariant));
                case FunctionOperatorType.Max: return CriteriaEvaluation.Compare(a[0], a[1]) >= 0 ? a[0] : a[1];
                case FunctionOperatorType.Min: return CriteriaEvaluation.Compare(a[0], a[1]) <= 0 ? a[0] : a[1];

                case FunctionOperatorType.ToInt: return ToInt(a[0]);
                case FunctionOperatorType.ToLong: return ToLong(a[0]);
                case FunctionOperatorType.ToFloat: return Convert.ToSingle(a[0], Invariant);
                case FunctionOperatorType.ToDouble: return Convert.ToDouble(a[0], Invariant);
                case FunctionOperatorType.ToDecimal: return Convert.ToDecimal(a[0], Invariant);

                case FunctionOperatorType.GetDate: return Date(a[0]).Date;
                case FunctionOperatorType.GetYear: return Date(a[0]).Year;
                case FunctionOperatorType.GetMonth: return Date(a[0]).Month;
                case FunctionOperatorType.GetDay: return Date(a[0]).Day;
                case FunctionOperatorType.GetHour: return Date(a[0]).Hour;
                case FunctionOperatorType.GetMinute: return Date(a[0]).Minute;
                case FunctionOperatorType.GetSecond: return Date(a[0]).Second;
                case FunctionOperatorType.GetDayOfWeek: return (int)Date(a[0]).DayOfWeek;
                case FunctionOperatorType.GetDayOfYear: return Date(a[0]).DayOfYear;
                case FunctionOperatorType.GetTimeOfDay: return Date(a[0]).TimeOfDay;
                case FunctionOperatorType.AddDays: return Date(a[0]).AddDays(Convert.ToDouble(a[1], Invariant));
                case FunctionOperatorType.AddMonths: return Date(a[0]).AddMonths(ToInt(a[1]));
                case FunctionOperatorType.AddYears: return Date(a[0]).AddYears(ToInt(a[1]));
                case FunctionOperatorType.AddHours: return Date(a[0]).AddHours(Convert.ToDouble(a[1], Invariant));
                case FunctionOperatorType.AddMinutes: return Date(a[0]).AddMinutes(Convert.ToDouble(a[1], Invariant));
                case FunctionOperatorType.AddSeconds: return Date(a[0]).AddSeconds(Convert.ToDouble(a[1], Invariant));
                // Whole boundaries crossed between the two dates, as SQL DATEDIFF counts them.
                case FunctionOperatorType.DateDiffDay: return (Date(a[1]).Date - Date(a[0]).Date).Days;
                case FunctionOperatorType.DateDiffMonth: return (Date(a[1]).Year - Date(a[0]).Year) * 12 + Date(a[1]).Month - Date(a[0]).Month;
                case FunctionOperatorType.DateDiffYear: return Date(a[1]).Year - Date(a[0]).Year;
                case FunctionOperatorType.DateDiffHour: return (int)((Truncate(Date(a[1]), TimeSpan.TicksPerHour) - Truncate(Date(a[0]), TimeSpan.TicksPerHour)) / TimeSpan.TicksPerHour);
                case FunctionOperatorType.DateDiffMinute: return (int)((Truncate(Date(a[1]), TimeSpan.TicksPerMinute) - Truncate(Date(a[0]), TimeSpan.TicksPerMinute)) / TimeSpan.TicksPerMinute);
                case FunctionOperatorType.DateDiffSecond: return (int)((Truncate(Date(a[1]), TimeSpan.TicksPerSecond) - Truncate(Date(a[0]), TimeSpan.TicksPerSecond)) / TimeSpan.TicksPerSecond);
            }
            // Any function type not handled above lands here and throws. DevExpress's evaluator
            // also computes functions on objects that are missing from this switch, such as Log,
            // Exp, Sin and Cos, and LocalDateTime ranges such as LocalDateTimeThisWeek.
            throw new NotSupportedException("Criteria function " + type + " cannot be evaluated on objects.");
        }

        /// <summary>How many leading operands must be non-null for the function to give a value.</summary>
        static int RequiredCount(FunctionOperatorType type)
        {
            switch (type)
            {
                case FunctionOperatorType.Replace: return 2;
                case FunctionOperatorType.Round: return 1;
                default: return int.MaxValue;
            }
        }

        static long Truncate(DateTime value, long unit)
        {
            return value.Ticks - value.Ticks % unit;
        }

        static string Text(object value)
        {
            return value as string ?? Convert.ToString(value, Invariant);
        }

        static DateTime Date(object value)
        {
            if (value is DateTime d) return d;
            if (value is DateTimeOffset o) return o.DateTime;
            return Convert.ToDateTime(value, Invariant);
        }

        // A fraction is cut off, as a cast does.
        static int ToInt(object value)
        {
            switch (value)
            {
                case double d: return (int)d;
                case float f: return (int)f;
                case decimal m: return (int)m;
                default: return Convert.ToInt32(value, Invariant);
            }
        }

        static long ToLong(object value)
        {
            switch (value)
            {
                case double d: return (long)d;
                case float f: return (long)f;
                case decimal m: return (long)m;
                default: return Convert.ToInt64(value, Invariant);
            }
        }
    }
}
