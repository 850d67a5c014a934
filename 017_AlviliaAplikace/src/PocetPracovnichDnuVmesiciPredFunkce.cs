/*
 * Provides a criteria function PocetPracovnichDnuVmesiciPred that counts the Monday-to-Friday days
 * from the 1st of a date's month up to and including that date. It is registered as a single
 * shared instance and evaluated only in memory.
 */
using DevExpress.Data.Filtering;
using System;

namespace Alvilia.Aplikace
{
    public class PocetPracovnichDnuVmesiciPredFunkce : ICustomFunctionOperatorBrowsable
    {
        private const string FunctionName = "PocetPracovnichDnuVmesiciPred";
        private static readonly PocetPracovnichDnuVmesiciPredFunkce instance = new();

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
            get { return "Počet prac. dnů v měsíci před"; }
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
                if (operands[0] is DateTime datum)
                {
                    int pocetDni = 0;
                    DateTime startDate = new DateTime(datum.Year, datum.Month, 1);
                    // Days after the operand stop matching, so the 32-step loop never counts into
                    // the next month.
                    for (int i = 0; i <= 31; i++)
                    {
                        DateTime currentDate = startDate.AddDays(i);
                        // The comparison includes the time of day. Each candidate day is at
                        // midnight, so the operand's own day always counts if it is a weekday,
                        // whatever its time. For Monday 5 February 2024, the days counted are the
                        // 1st, 2nd and 5th, giving 3.
                        if (currentDate <= datum &&
                            currentDate.DayOfWeek != DayOfWeek.Sunday &&
                            currentDate.DayOfWeek != DayOfWeek.Saturday)
                        {
                            pocetDni++;
                        }
                    }

                    return pocetDni;
                }
            }

            // A wrong operand count or type gives 0.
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
