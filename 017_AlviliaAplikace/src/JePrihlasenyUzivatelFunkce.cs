/*
 * Provides a criteria function JePrihlasenyUzivatel that is true when a user reference or a user
 * id equals Uzivatel.OidPrihlasenehoUzivatele. Evaluate answers in memory, GetCriteria rewrites a
 * property operand into an equality on its Oid, and Format writes the same equality as SQL text.
 * Each of the three compares against the Oid read at the moment it runs. A static method of the
 * same name, found by GetMethodInfo, lets LINQ queries call the function.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System;
using System.Reflection;

namespace Alvilia.Aplikace
{
    public class JePrihlasenyUzivatelFunkce : ICustomFunctionOperatorFormattable, ICustomCriteriaOperatorQueryable, ICustomFunctionOperatorBrowsable, ICustomFunctionOperatorQueryable
    {
        private const string FunctionName = "JePrihlasenyUzivatel";
        private static readonly JePrihlasenyUzivatelFunkce instance = new();

        public static void Register()
        {
            CriteriaOperator.RegisterCustomFunction(instance);
        }

        public static bool Unregister()
        {
            // Both removals run, since result1 is taken before the && and the second call is its
            // left operand; the result is true only if both succeed.
            bool result1 = CustomCriteriaManager.UnregisterCriterion(instance);
            return CriteriaOperator.UnregisterCustomFunction(instance) && result1;
        }

        public FunctionCategory Category
        {
            get { return FunctionCategory.Math; }
        }

        public string Description
        {
            get { return "Je uživatel přihlášrný uživatel?"; }
        }

        public int MaxOperandCount
        {
            get { return 1; }
        }

        public int MinOperandCount
        {
            get { return 1; }
        }

        public string Name
        {
            get { return FunctionName; }
        }

        public object Evaluate(params object[] operands)
        {
            if (operands.Length == 1)
            {
                // A Uzivatel is compared by its Oid and a plain int is taken as the Oid itself;
                // any other value or operand count gives false.
                if (operands[0] is Uzivatel uzivatel)
                    return uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele;
                if (operands[0] is int id)
                    return id == Uzivatel.OidPrihlasenehoUzivatele;
            }
            return false;
        }

        public CriteriaOperator GetCriteria(params CriteriaOperator[] operands)
        {
            if (operands.Length == 1 && operands[0] is OperandProperty operandProperty)
            {
                string propertyName = operandProperty.PropertyName;
                // For example Vlastnik becomes Vlastnik.Oid, while a path already containing .Oid
                // is kept as it is.
                if (propertyName?.Contains(".Oid") != true)
                    propertyName += ".Oid";

                return new BinaryOperator(propertyName, Uzivatel.OidPrihlasenehoUzivatele);
            }

            return null;
        }

        public MethodInfo GetMethodInfo()
        {
            return typeof(JePrihlasenyUzivatelFunkce).GetMethod(FunctionName);
        }

        public bool IsValidOperandCount(int count)
        {
            return count == 1;
        }

        public bool IsValidOperandType(int operandIndex, int operandCount, Type type)
        {
            return type == typeof(Uzivatel) || type == typeof(int);
        }

        public Type ResultType(params Type[] operands)
        {
            return typeof(bool);
        }

        public static bool JePrihlasenyUzivatel(object uzivatel)
        {
            return (bool)instance.Evaluate(uzivatel);
        }

        public string Format(Type providerType, params string[] operands)
        {
            // With Oid 42 and column text [N0].[Uzivatel], this yields [N0].[Uzivatel]=42.
            return operands.Length == 1
                ? $"{operands[0]}={Uzivatel.OidPrihlasenehoUzivatele}"
                : null;
        }
    }
}
