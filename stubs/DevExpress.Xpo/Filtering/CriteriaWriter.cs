// Stand-in: writes a criteria tree back in the DevExpress criteria language, so that Parse of the
// text gives the same tree again.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DevExpress.Data.Filtering.Helpers;

namespace DevExpress.Data.Filtering
{
    internal static class CriteriaWriter
    {
        // Higher binds tighter.
        const int OrLevel = 1, AndLevel = 2, NotLevel = 3, BitOrLevel = 4, BitAndLevel = 5, CompareLevel = 6, AddLevel = 7, MulLevel = 8, UnaryLevel = 9, PrimaryLevel = 10;

        internal static string Write(CriteriaOperator criteria)
        {
            var sb = new StringBuilder();
            Write(sb, criteria, 0);
            return sb.ToString();
        }

        static int Level(CriteriaOperator op)
        {
            switch (op)
            {
                case GroupOperator g: return g.Operands.Count < 2 ? PrimaryLevel : g.OperatorType == GroupOperatorType.Or ? OrLevel : AndLevel;
                case NotOperator _: return NotLevel;
                case UnaryOperator u:
                    if (u.OperatorType == UnaryOperatorType.Not) return NotLevel;
                    if (u.OperatorType == UnaryOperatorType.IsNull) return CompareLevel;
                    return UnaryLevel;
                case BinaryOperator b:
                    switch (b.OperatorType)
                    {
                        case BinaryOperatorType.Plus: case BinaryOperatorType.Minus: return AddLevel;
                        case BinaryOperatorType.Multiply: case BinaryOperatorType.Divide: case BinaryOperatorType.Modulo: return MulLevel;
                        case BinaryOperatorType.BitwiseAnd: return BitAndLevel;
                        case BinaryOperatorType.BitwiseOr: case BinaryOperatorType.BitwiseXor: return BitOrLevel;
                        default: return CompareLevel;
                    }
                case InOperator _: return CompareLevel;
                case BetweenOperator _: return CompareLevel;
                case OperandValue v: return IsNegativeNumber(v.Value) ? UnaryLevel : PrimaryLevel;
                default: return PrimaryLevel;
            }
        }

        /// <summary>Writes the operand, in brackets when it binds looser than its place needs.</summary>
        static void Write(StringBuilder sb, CriteriaOperator op, int minLevel)
        {
            if (ReferenceEquals(op, null))
            {
                sb.Append("null");
                return;
            }
            bool brackets = Level(op) < minLevel;
            if (brackets) sb.Append('(');
            WriteCore(sb, op);
            if (brackets) sb.Append(')');
        }

        static void WriteCore(StringBuilder sb, CriteriaOperator op)
        {
            switch (op)
            {
                case OperandProperty p:
                    sb.Append('[').Append(p.PropertyName).Append(']');
                    return;
                case OperandValue v:
                    WriteValue(sb, v.Value);
                    return;
                case GroupOperator g:
                    if (g.Operands.Count == 0) { sb.Append("True"); return; }
                    if (g.Operands.Count == 1) { Write(sb, g.Operands[0], PrimaryLevel); return; }
                    string separator = g.OperatorType == GroupOperatorType.And ? " And " : " Or ";
                    for (int i = 0; i < g.Operands.Count; i++)
                    {
                        if (i > 0) sb.Append(separator);
                        // A group inside a group always keeps its brackets.
                        var operand = g.Operands[i];
                        if (operand is GroupOperator inner && inner.Operands.Count > 1)
                        {
                            sb.Append('(');
                            WriteCore(sb, operand);
                            sb.Append(')');
                        }
                        else
                        {
                            Write(sb, operand, NotLevel);
                        }
                    }
                    return;
                case UnaryOperator u:
                    switch (u.OperatorType)
                    {
                        case UnaryOperatorType.Not: sb.Append("Not "); Write(sb, u.Operand, NotLevel); return;
                        case UnaryOperatorType.IsNull: Write(sb, u.Operand, AddLevel); sb.Append(" Is Null"); return;
                        case UnaryOperatorType.Minus: sb.Append('-'); Write(sb, u.Operand, UnaryLevel); return;
                        case UnaryOperatorType.Plus: sb.Append('+'); Write(sb, u.Operand, UnaryLevel); return;
                        default: sb.Append('~'); Write(sb, u.Operand, UnaryLevel); return;
                    }
                case BinaryOperator b:
                    {
                        int level = Level(b);
                        Write(sb, b.LeftOperand, level == CompareLevel ? AddLevel : level);
                        sb.Append(' ').Append(Symbol(b.OperatorType)).Append(' ');
                        Write(sb, b.RightOperand, level == CompareLevel ? AddLevel : level + 1);
                        return;
                    }
                case InOperator i:
                    Write(sb, i.LeftOperand, AddLevel);
                    sb.Append(" In (");
                    WriteList(sb, i.Operands);
                    sb.Append(')');
                    return;
                case BetweenOperator bt:
                    Write(sb, bt.TestExpression, AddLevel);
                    sb.Append(" Between(");
                    Write(sb, bt.BeginExpression, 0);
                    sb.Append(", ");
                    Write(sb, bt.EndExpression, 0);
                    sb.Append(')');
                    return;
                case FunctionOperator f:
                    if (f.OperatorType == FunctionOperatorType.Custom || f.OperatorType == FunctionOperatorType.CustomNonDeterministic)
                    {
                        sb.Append((f.Operands.FirstOrDefault() as OperandValue)?.Value).Append('(');
                        WriteList(sb, f.Operands.Skip(1));
                    }
                    else
                    {
                        sb.Append(f.OperatorType).Append('(');
                        WriteList(sb, f.Operands);
                    }
                    sb.Append(')');
                    return;
                case AggregateOperand a:
                    if (a.IsTopLevel)
                    {
                        WriteAggregateCall(sb, a.AggregateType, a.AggregatedExpression);
                        return;
                    }
                    sb.Append('[').Append(a.CollectionProperty.PropertyName).Append(']');
                    WriteCondition(sb, a.Condition);
                    if (a.AggregateType == Aggregate.Exists && ReferenceEquals(a.AggregatedExpression, null) && !ReferenceEquals(a.Condition, null))
                        return;
                    sb.Append('.');
                    if (a.AggregateType == Aggregate.Custom)
                    {
                        sb.Append(a.CustomAggregateName).Append('(');
                        WriteList(sb, a.CustomAggregateOperands);
                        sb.Append(')');
                        return;
                    }
                    WriteAggregateCall(sb, a.AggregateType, a.AggregatedExpression);
                    return;
                case JoinOperand j:
                    sb.Append("[<").Append(j.JoinTypeName).Append(">]");
                    sb.Append('[');
                    if (!ReferenceEquals(j.Condition, null)) Write(sb, j.Condition, 0);
                    sb.Append(']');
                    sb.Append('.');
                    WriteAggregateCall(sb, j.AggregateType, j.AggregatedExpression);
                    return;
                default:
                    // Operand kinds of the XPO half (query operands) write themselves.
                    var method = op.GetType().GetMethod("ToString", Type.EmptyTypes);
                    if (method != null && method.DeclaringType != typeof(CriteriaOperator) && method.DeclaringType != typeof(object))
                        sb.Append(op.ToString());
                    else
                        sb.Append(op.GetType().Name);
                    return;
            }
        }

        static void WriteCondition(StringBuilder sb, CriteriaOperator condition)
        {
            if (ReferenceEquals(condition, null)) return;
            sb.Append('[');
            Write(sb, condition, 0);
            sb.Append(']');
        }

        static void WriteAggregateCall(StringBuilder sb, Aggregate aggregate, CriteriaOperator expression)
        {
            sb.Append(aggregate).Append('(');
            if (!ReferenceEquals(expression, null)) Write(sb, expression, 0);
            sb.Append(')');
        }

        static void WriteList(StringBuilder sb, IEnumerable<CriteriaOperator> operands)
        {
            bool first = true;
            foreach (var operand in operands)
            {
                if (!first) sb.Append(", ");
                first = false;
                Write(sb, operand, 0);
            }
        }

        static string Symbol(BinaryOperatorType type)
        {
            switch (type)
            {
                case BinaryOperatorType.Equal: return "=";
                case BinaryOperatorType.NotEqual: return "<>";
                case BinaryOperatorType.Greater: return ">";
                case BinaryOperatorType.Less: return "<";
                case BinaryOperatorType.LessOrEqual: return "<=";
                case BinaryOperatorType.GreaterOrEqual: return ">=";
                case BinaryOperatorType.Like: return "Like";
                case BinaryOperatorType.BitwiseAnd: return "&";
                case BinaryOperatorType.BitwiseOr: return "|";
                case BinaryOperatorType.BitwiseXor: return "^";
                case BinaryOperatorType.Divide: return "/";
                case BinaryOperatorType.Modulo: return "%";
                case BinaryOperatorType.Multiply: return "*";
                case BinaryOperatorType.Plus: return "+";
                default: return "-";
            }
        }

        static bool IsNegativeNumber(object value)
        {
            switch (value)
            {
                case int i: return i < 0;
                case long l: return l < 0;
                case double d: return d < 0;
                case float f: return f < 0;
                case decimal m: return m < 0;
                default: return false;
            }
        }

        internal static void WriteValue(StringBuilder sb, object value)
        {
            switch (value)
            {
                case null:
                case DBNull _:
                    sb.Append("null");
                    return;
                case string s:
                    sb.Append('\'').Append(s.Replace("'", "''")).Append('\'');
                    return;
                case char c:
                    sb.Append('\'').Append(c == '\'' ? "''" : c.ToString()).Append('\'');
                    return;
                case bool b:
                    sb.Append(b ? "True" : "False");
                    return;
                case Enum e:
                    EnumProcessingHelper.Remember(e.GetType());
                    sb.Append("##Enum#").Append(e.GetType().FullName).Append(',').Append(e.ToString()).Append('#');
                    return;
                case int i:
                    sb.Append(i.ToString(CultureInfo.InvariantCulture));
                    return;
                case short sh:
                    sb.Append(sh.ToString(CultureInfo.InvariantCulture));
                    return;
                case byte by:
                    sb.Append(by.ToString(CultureInfo.InvariantCulture));
                    return;
                case long l:
                    sb.Append(l.ToString(CultureInfo.InvariantCulture)).Append('L');
                    return;
                case decimal m:
                    sb.Append(m.ToString(CultureInfo.InvariantCulture)).Append('m');
                    return;
                case double d:
                    {
                        string text = d.ToString("R", CultureInfo.InvariantCulture);
                        if (text.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0) text += ".0";
                        sb.Append(text);
                        return;
                    }
                case float f:
                    sb.Append(f.ToString("R", CultureInfo.InvariantCulture)).Append('f');
                    return;
                case DateTime dt:
                    sb.Append('#');
                    if (dt.TimeOfDay == TimeSpan.Zero) sb.Append(dt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                    else if (dt.Millisecond == 0 && dt.Ticks % TimeSpan.TicksPerSecond == 0) sb.Append(dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                    else sb.Append(dt.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture));
                    sb.Append('#');
                    return;
                case Guid g:
                    sb.Append('{').Append(g.ToString()).Append('}');
                    return;
            }
            if (CriteriaOperator.TryUserValueToString(value, out string tag, out string data))
            {
                sb.Append("##").Append(tag).Append('#').Append(data).Append('#');
                return;
            }
            // A persistent object stands by its key.
            var key = EvaluatorHooks.KeyOf?.Invoke(value);
            if (key != null && !ReferenceEquals(key, value))
            {
                WriteValue(sb, key);
                return;
            }
            if (value is IConvertible convertible)
            {
                WriteValue(sb, convertible.ToString(CultureInfo.InvariantCulture));
                return;
            }
            sb.Append('\'').Append(Convert.ToString(value, CultureInfo.InvariantCulture)?.Replace("'", "''")).Append('\'');
        }
    }
}
