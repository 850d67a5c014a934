// Stand-in for the DevExpress.Data.Filtering operator classes: the nodes of a criteria tree,
// with the constructors and members the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Data.Filtering
{
    /// <summary>
    /// Builds criteria trees whose nodes only keep the operands and operator kinds given to their
    /// constructors. Constructors that take strings wrap a property name in OperandProperty and a
    /// plain value in OperandValue, and pass a CriteriaOperator through unchanged.
    /// GroupOperator.Combine drops null operands, merges same-kind groups into one list, and gives
    /// null for no operand or the operand itself for one.
    /// </summary>
    public enum BinaryOperatorType
    {
        Equal, NotEqual, Greater, Less, LessOrEqual, GreaterOrEqual,
        Like, BitwiseAnd, BitwiseOr, BitwiseXor, Divide, Modulo, Multiply, Plus, Minus
    }

    public enum UnaryOperatorType { BitwiseNot, Plus, Minus, Not, IsNull }

    public enum GroupOperatorType { And, Or }

    public enum Aggregate { Exists, Count, Max, Min, Avg, Sum, Single, Custom }

    public enum FunctionOperatorType
    {
        None, Custom, CustomNonDeterministic,
        Iif, IsNull, IsNullOrEmpty,
        Trim, Len, Substring, Upper, Lower, Concat, ToStr, Replace, Contains, StartsWith, EndsWith, PadLeft, PadRight, CharIndex,
        Abs, Round, Floor, Ceiling, Sign, Power, Sqrt, Max, Min,
        ToInt, ToLong, ToFloat, ToDouble, ToDecimal,
        LocalDateTimeToday, LocalDateTimeNow, LocalDateTimeTomorrow, LocalDateTimeYesterday, Now, Today, UtcNow,
        GetDate, GetYear, GetMonth, GetDay, GetHour, GetMinute, GetSecond, GetDayOfWeek, GetDayOfYear, GetTimeOfDay,
        AddDays, AddMonths, AddYears, AddHours, AddMinutes, AddSeconds,
        DateDiffDay, DateDiffMonth, DateDiffYear, DateDiffHour, DateDiffMinute, DateDiffSecond,
        IsExactType, IsInstanceOfType, FullTextContains, In
    }

    public class CriteriaOperatorCollection : List<CriteriaOperator>
    {
        public CriteriaOperatorCollection() { }

        /// <summary>A property path (or any criteria text) read with Parse.</summary>
        public void Add(string criteria)
        {
            Add(CriteriaOperator.Parse(criteria));
        }
    }

    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; set; }

        /// <summary>Two property operands (or one and null, as in "_Fields == null") compare as objects: the same instance or not.</summary>
        public static bool operator ==(OperandProperty left, OperandProperty right) { return ReferenceEquals(left, right); }
        public static bool operator !=(OperandProperty left, OperandProperty right) { return !ReferenceEquals(left, right); }
        // Comparisons on a property build criteria (e.g. Fields.Kod == "SM").
        public static BinaryOperator operator ==(OperandProperty left, CriteriaOperator right) { return new BinaryOperator(left, right, BinaryOperatorType.Equal); }
        public static BinaryOperator operator !=(OperandProperty left, CriteriaOperator right) { return new BinaryOperator(left, right, BinaryOperatorType.NotEqual); }
        public static BinaryOperator operator >(OperandProperty left, CriteriaOperator right) { return new BinaryOperator(left, right, BinaryOperatorType.Greater); }
        public static BinaryOperator operator <(OperandProperty left, CriteriaOperator right) { return new BinaryOperator(left, right, BinaryOperatorType.Less); }
        public static BinaryOperator operator >=(OperandProperty left, CriteriaOperator right) { return new BinaryOperator(left, right, BinaryOperatorType.GreaterOrEqual); }
        public static BinaryOperator operator <=(OperandProperty left, CriteriaOperator right) { return new BinaryOperator(left, right, BinaryOperatorType.LessOrEqual); }
    }

    public class OperandValue : CriteriaOperator
    {
        public OperandValue(object value)
        {
            Value = value;
        }

        public virtual object Value { get; set; }
    }

    public class ConstantValue : OperandValue
    {
        public ConstantValue(object value) : base(value) { }
    }

    public class BinaryOperator : CriteriaOperator
    {
        public BinaryOperator(CriteriaOperator leftOperand, CriteriaOperator rightOperand, BinaryOperatorType type)
        {
            LeftOperand = leftOperand;
            RightOperand = rightOperand;
            OperatorType = type;
        }

        /// <summary>Property compared with a value; a criteria given as the value stays as it is.</summary>
        public BinaryOperator(string propertyName, object value, BinaryOperatorType type = BinaryOperatorType.Equal)
            : this(new OperandProperty(propertyName), value as CriteriaOperator ?? new OperandValue(value), type)
        {
        }

        /// <summary>Property compared with a text (the text is a value, not a property).</summary>
        public BinaryOperator(string propertyName, string value, BinaryOperatorType type)
            : this(new OperandProperty(propertyName), new OperandValue(value), type)
        {
        }

        public CriteriaOperator LeftOperand { get; set; }

        public CriteriaOperator RightOperand { get; set; }

        public BinaryOperatorType OperatorType { get; set; }
    }

    public class UnaryOperator : CriteriaOperator
    {
        public UnaryOperator(UnaryOperatorType operatorType, CriteriaOperator operand)
        {
            OperatorType = operatorType;
            Operand = operand;
        }

        public CriteriaOperator Operand { get; set; }

        public UnaryOperatorType OperatorType { get; set; }
    }

    /// <summary>"X Is Null".</summary>
    public class NullOperator : UnaryOperator
    {
        public NullOperator(CriteriaOperator operand) : base(UnaryOperatorType.IsNull, operand) { }

        public NullOperator(string propertyName) : base(UnaryOperatorType.IsNull, new OperandProperty(propertyName)) { }
    }

    public class NotOperator : UnaryOperator
    {
        public NotOperator(CriteriaOperator operand) : base(UnaryOperatorType.Not, operand) { }
    }

    public class GroupOperator : CriteriaOperator
    {
        readonly CriteriaOperatorCollection operands = new CriteriaOperatorCollection();

        public GroupOperator(GroupOperatorType type, params CriteriaOperator[] operands) : this(type, (IEnumerable<CriteriaOperator>)operands) { }

        internal GroupOperator(GroupOperatorType type, IEnumerable<CriteriaOperator> operands)
        {
            OperatorType = type;
            if (operands != null) this.operands.AddRange(operands);
        }

        public GroupOperatorType OperatorType { get; set; }

        public CriteriaOperatorCollection Operands { get { return operands; } }

        /// <summary>Joins the non-null operands; one operand is given back as it is, none gives null.</summary>
        internal static CriteriaOperator Combine(GroupOperatorType type, params CriteriaOperator[] operands)
        {
            return Combine(type, (IEnumerable<CriteriaOperator>)operands);
        }

        internal static CriteriaOperator Combine(GroupOperatorType type, IEnumerable<CriteriaOperator> operands)
        {
            var list = new List<CriteriaOperator>();
            if (operands != null)
            {
                foreach (var op in operands)
                {
                    if (ReferenceEquals(op, null)) continue;
                    // Nested groups of the same kind are flattened.
                    var g = op as GroupOperator;
                    if (g != null && g.OperatorType == type && g.GetType() == typeof(GroupOperator)) list.AddRange(g.Operands);
                    else list.Add(op);
                }
            }
            if (list.Count == 0) return null;
            if (list.Count == 1) return list[0];
            return new GroupOperator(type, list);
        }
    }

    public class InOperator : CriteriaOperator
    {
        readonly CriteriaOperatorCollection operands = new CriteriaOperatorCollection();

        public InOperator(CriteriaOperator leftOperand, params CriteriaOperator[] operands) : this(leftOperand, (IEnumerable<CriteriaOperator>)operands) { }

        internal InOperator(CriteriaOperator leftOperand, IEnumerable<CriteriaOperator> operands)
        {
            LeftOperand = leftOperand;
            if (operands != null) this.operands.AddRange(operands);
        }

        /// <summary>Property in a list of plain values.</summary>
        public InOperator(string propertyName, IEnumerable values)
        {
            LeftOperand = new OperandProperty(propertyName);
            if (values != null)
                foreach (var v in values)
                    operands.Add(v as CriteriaOperator ?? new OperandValue(v));
        }

        public CriteriaOperator LeftOperand { get; set; }

        public CriteriaOperatorCollection Operands { get { return operands; } }
    }

    public class BetweenOperator : CriteriaOperator
    {
        public BetweenOperator(CriteriaOperator testExpression, CriteriaOperator beginExpression, CriteriaOperator endExpression)
        {
            TestExpression = testExpression;
            BeginExpression = beginExpression;
            EndExpression = endExpression;
        }

        /// <summary>A value (e.g. a date) tested against two expressions.</summary>
        public BetweenOperator(object testValue, CriteriaOperator beginExpression, CriteriaOperator endExpression)
            : this(testValue as CriteriaOperator ?? new OperandValue(testValue), beginExpression, endExpression)
        {
        }

        public BetweenOperator(string testProperty, CriteriaOperator beginExpression, CriteriaOperator endExpression)
            : this(new OperandProperty(testProperty), beginExpression, endExpression)
        {
        }

        public BetweenOperator(string testProperty, object beginValue, object endValue)
            : this(new OperandProperty(testProperty), beginValue as CriteriaOperator ?? new OperandValue(beginValue), endValue as CriteriaOperator ?? new OperandValue(endValue))
        {
        }

        public CriteriaOperator TestExpression { get; set; }

        public CriteriaOperator BeginExpression { get; set; }

        public CriteriaOperator EndExpression { get; set; }
    }

    public class FunctionOperator : CriteriaOperator
    {
        readonly CriteriaOperatorCollection operands = new CriteriaOperatorCollection();

        public FunctionOperator(FunctionOperatorType type, params CriteriaOperator[] operands) : this(type, (IEnumerable<CriteriaOperator>)operands) { }

        internal FunctionOperator(FunctionOperatorType type, IEnumerable<CriteriaOperator> operands)
        {
            OperatorType = type;
            if (operands != null) this.operands.AddRange(operands);
        }

        /// <summary>A call of a custom function by name.</summary>
        internal FunctionOperator(string customFunctionName, params CriteriaOperator[] operands)
            : this(FunctionOperatorType.Custom, new CriteriaOperator[] { new OperandValue(customFunctionName) }.Concat(operands ?? new CriteriaOperator[0]))
        {
        }

        public FunctionOperatorType OperatorType { get; set; }

        public CriteriaOperatorCollection Operands { get { return operands; } }
    }

    public class AggregateOperand : CriteriaOperator
    {
        public AggregateOperand() { }

        public AggregateOperand(OperandProperty collectionProperty, CriteriaOperator aggregatedExpression, Aggregate type, CriteriaOperator condition)
        {
            CollectionProperty = collectionProperty;
            AggregatedExpression = aggregatedExpression;
            AggregateType = type;
            Condition = condition;
        }

        /// <summary>An empty collection name aggregates over the whole evaluated set.</summary>
        public AggregateOperand(string collectionProperty, string aggregatedExpression, Aggregate type)
            : this(string.IsNullOrEmpty(collectionProperty) ? null : new OperandProperty(collectionProperty),
                   string.IsNullOrEmpty(aggregatedExpression) ? null : Parse(aggregatedExpression), type, null)
        {
        }

        public OperandProperty CollectionProperty { get; set; }

        public CriteriaOperator AggregatedExpression { get; set; }

        public Aggregate AggregateType { get; set; }

        public CriteriaOperator Condition { get; set; }

        /// <summary>For Aggregate.Custom: the aggregate's name and operands ("Coll.StringAgg(Name, ',')").</summary>
        internal string CustomAggregateName { get; set; }

        internal CriteriaOperatorCollection CustomAggregateOperands { get; } = new CriteriaOperatorCollection();

        internal bool IsTopLevel
        {
            get { return ReferenceEquals(CollectionProperty, null) || string.IsNullOrEmpty(CollectionProperty.PropertyName); }
        }
    }

    /// <summary>"[Collection][Condition]": true when an element of the collection fits the condition.</summary>
    public class ContainsOperator : AggregateOperand
    {
        public ContainsOperator(OperandProperty collectionProperty, CriteriaOperator condition)
            : base(collectionProperty, null, Aggregate.Exists, condition)
        {
        }

        public ContainsOperator(string collectionProperty, CriteriaOperator condition)
            : this(new OperandProperty(collectionProperty), condition)
        {
        }
    }

    /// <summary>"[&lt;Type&gt;][Condition].Aggregate(Expression)": an aggregate over all objects of a type.</summary>
    public class JoinOperand : CriteriaOperator
    {
        public JoinOperand(string joinTypeName, CriteriaOperator condition, Aggregate type, CriteriaOperator aggregatedExpression)
        {
            JoinTypeName = joinTypeName;
            Condition = condition;
            AggregateType = type;
            AggregatedExpression = aggregatedExpression;
        }

        public string JoinTypeName { get; set; }

        public CriteriaOperator Condition { get; set; }

        public Aggregate AggregateType { get; set; }

        public CriteriaOperator AggregatedExpression { get; set; }
    }
}
