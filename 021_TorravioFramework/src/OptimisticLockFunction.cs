/*
 * Custom criteria function named OptimisticLock that yields an object's OptimisticLockField value.
 * In memory, Evaluate reads the member and gives 0 when the value is not an int. In SQL, Format
 * emits the column name for MS SQL Server providers and throws NotSupportedException for any other
 * provider. GetMethodInfo returns the static OptimisticLock method for use in queries.
 */
using DevExpress.Xpo;
using System;
using DevExpress.Data.Filtering;

namespace Torravio.Framework
{
    public class OptimisticLockFunction : ICustomFunctionOperatorFormattable, ICustomFunctionOperatorQueryable
    {
        private const string FunctionName = "OptimisticLock";

        private static readonly OptimisticLockFunction instance = new OptimisticLockFunction();

        public object Evaluate(params object[] operands)
        {
            // The first operand must be an XPBaseObject; anything else throws
            // InvalidCastException.
            return OptimisticLock((XPBaseObject)operands[0]);
        }

        public string Name
        {
            get { return FunctionName; }
        }

        //Getting Native Function Implementation
        public System.Reflection.MethodInfo GetMethodInfo()
        {
            return typeof(OptimisticLockFunction).GetMethod(FunctionName);
        }

        public static int OptimisticLock(XPBaseObject obj)
        {
            object val = obj.GetMemberValue("OptimisticLockField");
            // A null value or any non-int value, such as a boxed long, gives 0.
            if (val is int)
            {
                return (int)val;
            }
            return 0;
        }

        public Type ResultType(params Type[] operands)
        {
            //returns result type
            return typeof(int);
        }

        public string Format(Type providerType, params string[] operands)
        {
            if (typeof(DevExpress.Xpo.DB.MSSqlConnectionProvider).IsAssignableFrom(providerType))
            {
                // The operands are ignored; the output is always the bare column name
                // OptimisticLockField.
                return string.Format("OptimisticLockField");
            }

            throw new NotSupportedException("This provider is not supported: " + providerType.Name);
        }
    }
}
