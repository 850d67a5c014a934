/*
 * Provides a criteria function PocetPracovnichDnuVmesici that counts the Monday-to-Friday days in
 * the month of a given date. Registration adds one shared instance to the global CriteriaOperator
 * registry, and Evaluate does all the work in memory.
 */
using DevExpress.Data.Filtering;
using System;

namespace Alvilia.Aplikace
{
    public class PocetPracovnichDnuVmesiciFunkce : ICustomFunctionOperatorBrowsable
    {
        private const string FunctionName = "PocetPracovnichDnuVmesici";
        private static readonly PocetPracovnichDnuVmesiciFunkce instance = new();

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
            get { return FunctionCategory.Logical; }
        }

        public string Description
        {
            get { return "Počet prac. dnů v měsíci"; }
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
                // Only the year and month of the operand are used; its day and time of day do not
                // matter.
                if (operands[0] is DateTime datum)
                {
                    int pocetDni = 0;
                    DateTime startDate = new DateTime(datum.Year, datum.Month, 1);
                    // Thirty-two steps from the 1st reach past the end of any month, and the Month
                    // check drops the days that spill into the next one. For February 2024, which
                    // starts on a Thursday and has 29 days, the count is 21.
                    for (int i = 0; i <= 31; i++)
                    {
                        DateTime currentDate = startDate.AddDays(i);
                        // Only Saturday and Sunday are excluded, so public holidays count as
                        // working days.
                        if (currentDate.Month == datum.Month &&
                            currentDate.DayOfWeek != DayOfWeek.Sunday &&
                            currentDate.DayOfWeek != DayOfWeek.Saturday)
                        {
                            pocetDni++;
                        }
                    }

                    return pocetDni;
                }
            }

            // A missing operand or one that is not a DateTime gives 0.
            return 0;
        }

        public bool IsValidOperandCount(int count)
        {
            return count == 1;
        }

        public bool IsValidOperandType(int operandIndex, int operandCount, Type type)
        {
            return type == typeof(DateTime);
        }

        public Type ResultType(params Type[] operands)
        {
            return typeof(int);
        }
    }
}
