/*
 * Registers a criteria function IsNewer that tells whether one row version is newer than another.
 * In memory, Evaluate takes a DatovyObjekt or a raw byte array plus a byte array and compares them
 * byte by byte. For a Microsoft SQL Server provider, Format instead emits a clause that compares
 * the RowVersion column as BIGINT. Register and Unregister add or remove one shared instance in
 * the global CriteriaOperator registry, so Register must run before criteria that use IsNewer are
 * parsed or evaluated.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System;
using System.Reflection;

namespace Alvilia.Aplikace
{
    public class IsNewerRowVersionFunction : ICustomFunctionOperatorFormattable, ICustomFunctionOperatorQueryable
    {
        private const string FunctionName = "IsNewer";
        private static readonly IsNewerRowVersionFunction instance = new();

        public string Name
        {
            get { return FunctionName; }
        }

        public object Evaluate(params object[] operands)
        {
            // Compares two byte arrays from the first byte on, most significant first: the first
            // differing byte decides, and with an equal common prefix the longer array wins. For
            // example {0,1} against {0,0,5} gives true at index 1, and {0,1} against {0,1} gives
            // false.
            bool isnewer(object version, object than)
            {
                // Anything that is not a byte array, including null, counts as not newer.
                if (version is not byte[] bytes1 || than is not byte[] bytes2)
                    return false;

                int minLength = Math.Min(bytes1.Length, bytes2.Length);
                for (int i = 0; i < minLength; i++)
                {
                    if (bytes1[i] > bytes2[i])
                        return true;
                    if (bytes1[i] < bytes2[i])
                        return false;
                }

                return bytes1.Length > bytes2.Length;
            }
            
            // Musí jít o pole bytu, message brokeři(xpo) zasílají v jiném typu protože datového objektu, jen při prvním předání
            if (operands.Length == 2 && operands[1] is byte[] version)
            {
                // Pro datové objekty
                if (operands[0] is DatovyObjekt datovyObjekt)
                    return isnewer(datovyObjekt.RowVersion, version);

                // Pro poslání pole bytu (sync workera)
                if (operands[0] is byte[])
                    return isnewer(operands[0], version);
            }

            // A wrong operand count or wrong operand types yield false rather than an error.
            return false;
        }

        public static void Register()
        {
            CriteriaOperator.RegisterCustomFunction(instance);
        }

        public static bool Unregister()
        {
            return CriteriaOperator.UnregisterCustomFunction(instance);
        }

        public FunctionCategory Category
        {
            get { return FunctionCategory.Math; }
        }

        public string Description
        {
            get { return "Je novejsi"; }
        }

        public int MaxOperandCount
        {
            get { return 1; }
        }

        public int MinOperandCount
        {
            get { return 1; }
        }

        public CriteriaOperator GetCriteria(params CriteriaOperator[] operands)
        {
            if (operands.Length == 2 && operands[0] is OperandProperty operandProperty)
            {
                string propertyName = operandProperty.PropertyName;
                if (propertyName?.Contains(".Oid") != true)
                    propertyName += ".Oid";

                return new BinaryOperator(propertyName, Uzivatel.OidPrihlasenehoUzivatele);
            }

            return null;
        }

        public MethodInfo GetMethodInfo()
        {
            return typeof(IsNewerRowVersionFunction).GetMethod(FunctionName);
        }

        public bool IsValidOperandCount(int count)
        {
            return count == 2;
        }

        public bool IsValidOperandType(int operandIndex, int operandCount, Type type)
        {
            return typeof(DatovyObjekt).IsAssignableFrom(type) || type == typeof(byte[]);
        }

        public Type ResultType(params Type[] operands)
        {
            return typeof(bool);
        }

        /// <summary>
        /// The MSSQL text names the RowVersion column directly and leaves operands[0] out; only the
        /// second operand is cast.
        /// </summary>
        public string Format(Type providerType, params string[] operands)
        {
            // ReferenceExpressionFormatter nevyřeší RowVersion, takže klauzule se musí předat jako celek
            if (typeof(MSSqlConnectionProvider).IsAssignableFrom(providerType))
                return "CAST(RowVersion AS BIGINT) > CAST(" + operands[1] + " AS BIGINT)";

            // Other providers get the function call back as text, for example IsNewer(a, b).
            return $"{FunctionName}({operands[0]}, {operands[1]})";
        }
    }
}
