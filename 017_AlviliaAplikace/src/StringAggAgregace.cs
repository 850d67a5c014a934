/*
 * Registers a criteria aggregate that joins the non-empty values of a collection into one string.
 * Evaluation creates a fresh context, feeds each element's operands to Process, then reads
 * GetResult, so values and separator never leak between evaluations.
 */
using DevExpress.Data.Filtering;
using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Criteria aggregate Kolekce.StringAgg(hodnota[, oddělovač]): the collection's non-empty values joined with the
    /// separator given, by default ", " (e.g. Subjekt.VKategoriich, Ukol.ResitelePopis); null when there are none.
    /// </summary>
    public class StringAggAgregace : ICustomAggregate
    {
        private const string AggregateName = "StringAgg";
        private const string VychoziOddelovac = ", ";
        /// <summary>
        /// The one shared instance lets Unregister remove the same object that Register added.
        /// </summary>
        private static readonly StringAggAgregace instance = new();

        public static void Register()
        {
            CriteriaOperator.RegisterCustomAggregate(instance);
        }

        public static bool Unregister()
        {
            return CriteriaOperator.UnregisterCustomAggregate(instance);
        }

        public string Name
        {
            get { return AggregateName; }
        }

        public Type ResultType(params Type[] operands)
        {
            return typeof(string);
        }

        private sealed class Kontext
        {
            public readonly List<string> Hodnoty = new List<string>();
            public string Oddelovac;
        }

        public object CreateEvaluationContext()
        {
            return new Kontext();
        }

        public bool Process(object context, object[] operands)
        {
            var kontext = (Kontext)context;
            // Each value goes through Convert.ToString, and null or empty results are skipped, so
            // "A", null, "", "B" join to "A, B".
            string hodnota = operands.Length > 0 ? Convert.ToString(operands[0]) : null;
            if (!string.IsNullOrEmpty(hodnota))
                kontext.Hodnoty.Add(hodnota);
            // The separator is held in the context, and a later non-null separator operand
            // replaces an earlier one.
            if (operands.Length > 1 && operands[1] != null)
                kontext.Oddelovac = Convert.ToString(operands[1]);
            return false;
        }

        public object GetResult(object context)
        {
            var kontext = (Kontext)context;
            // With no collected values the result is null, not an empty string.
            return kontext.Hodnoty.Count == 0 ? null : string.Join(kontext.Oddelovac ?? VychoziOddelovac, kontext.Hodnoty);
        }
    }
}
