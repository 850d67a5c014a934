// Stand-in for DevExpress XPO (not served here): XPQuery<T>.TransformExpression, a LINQ condition
// over T written as the criteria this stand-in evaluates (member paths, comparisons, and/or/not,
// arithmetic, string tests, Contains over a list of values, values the lambda captures).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Data.Filtering;

namespace DevExpress.Xpo
{
    public partial class XPQuery<T>
    {
        /// <summary>The condition as criteria over T.</summary>
        public CriteriaOperator TransformExpression(Expression<Func<T, bool>> expression) =>
            TransformExpression(Session, expression);

        /// <summary>The condition as criteria over T (the session is not needed to write it).</summary>
        public static CriteriaOperator TransformExpression(Session session, Expression<Func<T, bool>> expression) =>
            expression == null ? null : new LinqToCriteria(expression.Parameters[0]).Convert(expression.Body);
    }

    internal sealed class LinqToCriteria
    {
        private readonly ParameterExpression parameter;

        public LinqToCriteria(ParameterExpression parameter)
        {
            this.parameter = parameter;
        }

        public CriteriaOperator Convert(Expression e)
        {
            switch (e.NodeType)
            {
                case ExpressionType.AndAlso:
                case ExpressionType.And when e.Type == typeof(bool):
                    return new GroupOperator(GroupOperatorType.And, Convert(((BinaryExpression)e).Left), Convert(((BinaryExpression)e).Right));
                case ExpressionType.OrElse:
                case ExpressionType.Or when e.Type == typeof(bool):
                    return new GroupOperator(GroupOperatorType.Or, Convert(((BinaryExpression)e).Left), Convert(((BinaryExpression)e).Right));
                case ExpressionType.Not when e.Type == typeof(bool):
                    return new NotOperator(Convert(((UnaryExpression)e).Operand));
                case ExpressionType.Negate:
                    return new UnaryOperator(UnaryOperatorType.Minus, Convert(((UnaryExpression)e).Operand));
                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                case ExpressionType.Quote:
                    return IsCaptured(e) ? Value(e) : Convert(((UnaryExpression)e).Operand);
                case ExpressionType.Equal:
                case ExpressionType.NotEqual:
                    return Equality((BinaryExpression)e);
                case ExpressionType.GreaterThan: return Binary(e, BinaryOperatorType.Greater);
                case ExpressionType.GreaterThanOrEqual: return Binary(e, BinaryOperatorType.GreaterOrEqual);
                case ExpressionType.LessThan: return Binary(e, BinaryOperatorType.Less);
                case ExpressionType.LessThanOrEqual: return Binary(e, BinaryOperatorType.LessOrEqual);
                case ExpressionType.Add:
                case ExpressionType.AddChecked:
                    return e.Type == typeof(string)
                        ? new FunctionOperator(FunctionOperatorType.Concat, Convert(((BinaryExpression)e).Left), Convert(((BinaryExpression)e).Right))
                        : Binary(e, BinaryOperatorType.Plus);
                case ExpressionType.Subtract:
                case ExpressionType.SubtractChecked:
                    return Binary(e, BinaryOperatorType.Minus);
                case ExpressionType.Multiply:
                case ExpressionType.MultiplyChecked:
                    return Binary(e, BinaryOperatorType.Multiply);
                case ExpressionType.Divide: return Binary(e, BinaryOperatorType.Divide);
                case ExpressionType.Modulo: return Binary(e, BinaryOperatorType.Modulo);
                case ExpressionType.Coalesce:
                    return new FunctionOperator(FunctionOperatorType.IsNull, Convert(((BinaryExpression)e).Left), Convert(((BinaryExpression)e).Right));
                case ExpressionType.Conditional:
                    var c = (ConditionalExpression)e;
                    return new FunctionOperator(FunctionOperatorType.Iif, Convert(c.Test), Convert(c.IfTrue), Convert(c.IfFalse));
                case ExpressionType.TypeIs:
                    var typeIs = (TypeBinaryExpression)e;
                    return new FunctionOperator(FunctionOperatorType.IsInstanceOfType, Convert(typeIs.Expression), new OperandValue(typeIs.TypeOperand.FullName));
                case ExpressionType.Parameter when e == parameter:
                    return new OperandProperty("This");
                case ExpressionType.MemberAccess:
                    var path = PathOf(e);
                    // Every member chain that starts at the parameter becomes a plain property
                    // path, so x.Name.Length gives the path "Name.Length". XPO's own LINQ
                    // translation writes string Length as the Len function instead.
                    return path != null ? new OperandProperty(path) : Value(e);
                case ExpressionType.Constant:
                    return Value(e);
                case ExpressionType.Call:
                    return Call((MethodCallExpression)e);
            }
            if (IsCaptured(e)) return Value(e);
            throw new NotSupportedException("The condition part '" + e + "' cannot be written as criteria.");
        }

        private CriteriaOperator Binary(Expression e, BinaryOperatorType type)
        {
            var b = (BinaryExpression)e;
            return new BinaryOperator(Convert(b.Left), Convert(b.Right), type);
        }

        /// <summary>A comparison with null is a null test; any other one compares the two sides.</summary>
        private CriteriaOperator Equality(BinaryExpression b)
        {
            bool equal = b.NodeType == ExpressionType.Equal;
            Expression other = IsNull(b.Right) ? b.Left : IsNull(b.Left) ? b.Right : null;
            if (other != null)
            {
                var isNull = new NullOperator(Convert(other));
                return equal ? (CriteriaOperator)isNull : new NotOperator(isNull);
            }
            return new BinaryOperator(Convert(b.Left), Convert(b.Right), equal ? BinaryOperatorType.Equal : BinaryOperatorType.NotEqual);
        }

        private CriteriaOperator Call(MethodCallExpression m)
        {
            if (IsCaptured(m)) return Value(m);
            var method = m.Method;
            if (method.DeclaringType == typeof(string))
            {
                switch (method.Name)
                {
                    case nameof(string.Contains): return new FunctionOperator(FunctionOperatorType.Contains, Convert(m.Object), Convert(m.Arguments[0]));
                    case nameof(string.StartsWith): return new FunctionOperator(FunctionOperatorType.StartsWith, Convert(m.Object), Convert(m.Arguments[0]));
                    case nameof(string.EndsWith): return new FunctionOperator(FunctionOperatorType.EndsWith, Convert(m.Object), Convert(m.Arguments[0]));
                    case nameof(string.ToUpper): return new FunctionOperator(FunctionOperatorType.Upper, Convert(m.Object));
                    case nameof(string.ToLower): return new FunctionOperator(FunctionOperatorType.Lower, Convert(m.Object));
                    case nameof(string.Trim): return new FunctionOperator(FunctionOperatorType.Trim, Convert(m.Object));
                    case nameof(string.IsNullOrEmpty): return new FunctionOperator(FunctionOperatorType.IsNullOrEmpty, Convert(m.Arguments[0]));
                    case nameof(string.IsNullOrWhiteSpace):
                        return new FunctionOperator(FunctionOperatorType.IsNullOrEmpty, new FunctionOperator(FunctionOperatorType.Trim, Convert(m.Arguments[0])));
                }
            }
            if (method.Name == nameof(Enumerable.Contains))
            {
                // list.Contains(x.Member) or Enumerable.Contains(list, x.Member): the member among the list's values.
                var list = m.Object ?? m.Arguments[0];
                var item = m.Object != null ? m.Arguments[0] : m.Arguments[1];
                if (IsCaptured(list))
                {
                    var values = ((IEnumerable)Evaluate(list) ?? Array.Empty<object>()).Cast<object>().Select(v => (CriteriaOperator)new OperandValue(v)).ToArray();
                    return values.Length == 0 ? (CriteriaOperator)new OperandValue(false) : new InOperator(Convert(item), values);
                }
            }
            if (method.DeclaringType == typeof(Enumerable) && (method.Name == nameof(Enumerable.Any) || method.Name == nameof(Enumerable.All)))
            {
                // x.Collection.Any(y => ...) as an exists test over the collection member.
                var path = PathOf(m.Arguments[0]);
                if (path != null)
                {
                    CriteriaOperator condition = null;
                    if (m.Arguments.Count > 1)
                    {
                        var lambda = (LambdaExpression)StripQuotes(m.Arguments[1]);
                        condition = new LinqToCriteria(lambda.Parameters[0]).Convert(lambda.Body);
                    }
                    if (method.Name == nameof(Enumerable.Any))
                        return new ContainsOperator(path, condition);
                    return new NotOperator(new ContainsOperator(path, new NotOperator(condition)));
                }
            }
            // Any call not matched above, such as string.Substring or a Math method, throws here
            // in this stub, whereas XPO's own LINQ translation writes many such calls as criteria
            // functions.
            throw new NotSupportedException("The call '" + m + "' cannot be written as criteria.");
        }

        private static Expression StripQuotes(Expression e)
        {
            while (e.NodeType == ExpressionType.Quote) e = ((UnaryExpression)e).Operand;
            return e;
        }

        /// <summary>The member path from the lambda's parameter ("Polozka.Dodavatel"), or null when the access does not start there.</summary>
        private string PathOf(Expression e)
        {
            var names = new List<string>();
            while (e is MemberExpression member)
            {
                names.Insert(0, member.Member.Name);
                e = member.Expression;
                while (e != null && (e.NodeType == ExpressionType.Convert || e.NodeType == ExpressionType.TypeAs))
                    e = ((UnaryExpression)e).Operand;
            }
            return e == parameter && names.Count > 0 ? string.Join(".", names) : null;
        }

        /// <summary>True for a part that does not use the lambda's parameter (a value it captures or computes).</summary>
        private bool IsCaptured(Expression e)
        {
            var finder = new ParameterFinder(parameter);
            finder.Visit(e);
            return !finder.Found;
        }

        private static bool IsNull(Expression e) => e is ConstantExpression c && c.Value == null;

        private static object Evaluate(Expression e) =>
            e is ConstantExpression c ? c.Value : Expression.Lambda(e).Compile().DynamicInvoke();

        private static CriteriaOperator Value(Expression e) => new OperandValue(Evaluate(e));

        private sealed class ParameterFinder : ExpressionVisitor
        {
            private readonly ParameterExpression parameter;
            public bool Found { get; private set; }

            public ParameterFinder(ParameterExpression parameter)
            {
                this.parameter = parameter;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                if (node == parameter) Found = true;
                return base.VisitParameter(node);
            }
        }
    }
}
