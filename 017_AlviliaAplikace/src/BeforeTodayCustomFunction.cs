using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Pro filtrování dat podle data - pokud datum je před dneškem
    /// </summary>
    public class BeforeTodayCustomFunction : ICustomFunctionOperatorFormattable
    {
        string ICustomFunctionOperatorFormattable.Format(Type providerType, params string[] operands)
        {
            // No server-side SQL form exists, so this filter cannot be translated for any provider
            // and must be evaluated in memory.
            throw new NotSupportedException("This provider is not supported: " + providerType.Name);
        }
        #region ICustomFunctionOperator Members
        public static bool BeforeToday(DateTime? date)
        {
            // Compares with midnight at the start of the current local day; a null date
            // yields false.
            return date < DateTime.Today;
        }
        object ICustomFunctionOperator.Evaluate(params object[] operands)
        {
            // Expects exactly one operand convertible to a nullable DateTime.
            return BeforeToday((DateTime?)operands[0]);
        }
        string ICustomFunctionOperator.Name
        {
            get { return "BeforeToday"; }
        }

        Type ICustomFunctionOperator.ResultType(params Type[] operands)
        {
            return typeof(bool);
        }

        #endregion
    }
}
