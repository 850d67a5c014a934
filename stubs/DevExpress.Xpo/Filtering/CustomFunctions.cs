// Stand-in for the DevExpress.Data.Filtering custom function interfaces and the registry of
// custom LINQ criteria (CustomCriteriaManager).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DevExpress.Data.Filtering
{
    /// <summary>A function called by name in criteria text, evaluated on values.</summary>
    public interface ICustomFunctionOperator
    {
        string Name { get; }
        object Evaluate(params object[] operands);
        Type ResultType(params Type[] operands);
    }

    /// <summary>A custom function that writes itself as SQL for a provider.</summary>
    public interface ICustomFunctionOperatorFormattable : ICustomFunctionOperator
    {
        string Format(Type providerType, params string[] operands);
    }

    /// <summary>A custom function that LINQ queries call through a static method.</summary>
    public interface ICustomFunctionOperatorQueryable : ICustomFunctionOperator
    {
        MethodInfo GetMethodInfo();
    }

    public enum FunctionCategory { Logical, Math, All }

    /// <summary>A custom function shown in the expression editors.</summary>
    public interface ICustomFunctionOperatorBrowsable : ICustomFunctionOperator
    {
        FunctionCategory Category { get; }
        string Description { get; }
        int MinOperandCount { get; }
        int MaxOperandCount { get; }
        bool IsValidOperandCount(int count);
        bool IsValidOperandType(int operandIndex, int operandCount, Type type);
    }

    /// <summary>A static method that LINQ queries call and that stands for a criteria.</summary>
    public interface ICustomCriteriaOperatorQueryable
    {
        MethodInfo GetMethodInfo();
        CriteriaOperator GetCriteria(params CriteriaOperator[] operands);
    }

    /// <summary>An aggregate called by name on a collection in criteria text (Coll.Name(expr, ...)), evaluated on the collection's values.</summary>
    public interface ICustomAggregate
    {
        string Name { get; }
        Type ResultType(params Type[] operands);
        object CreateEvaluationContext();
        /// <summary>Takes one element's operand values; true ends the aggregation.</summary>
        bool Process(object context, object[] operands);
        object GetResult(object context);
    }

    public static class CustomCriteriaManager
    {
        static readonly List<ICustomCriteriaOperatorQueryable> criteria = new List<ICustomCriteriaOperatorQueryable>();

        public static void RegisterCriterion(ICustomCriteriaOperatorQueryable criterion)
        {
            if (criterion == null) throw new ArgumentNullException(nameof(criterion));
            lock (criteria)
            {
                if (!criteria.Contains(criterion)) criteria.Add(criterion);
            }
        }

        public static bool UnregisterCriterion(ICustomCriteriaOperatorQueryable criterion)
        {
            lock (criteria)
                return criteria.Remove(criterion);
        }

        /// <summary>The registered criterion for a method a LINQ expression calls, or null (used by XPQuery).</summary>
        internal static ICustomCriteriaOperatorQueryable FindCriterion(MethodInfo method)
        {
            lock (criteria)
                return criteria.FirstOrDefault(c => Equals(c.GetMethodInfo(), method));
        }
    }
}
