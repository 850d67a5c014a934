/*
 * Declares the sales-analysis task and its form, a FormQuery over DS_PohybProduktu whose pivot is
 * adjusted once loading ends. Pivot fields still using the old names MarzeProc or MarzeProcent are
 * first renamed to MarzeProcenta. Then the form makes sure Castka and CastkaSklad fields exist,
 * and defines margin and markup percentages as unbound decimal expressions over their sums. The
 * rename must come first, or the renamed fields would not be found and a duplicate column would be
 * added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class AnalyzaProdejuTask : Uloha
    {
        public AnalyzaProdejuTask()
        {
            Name = "AnalyzaProdejuTask";
            Caption = "Analýza prodejů";
        }

        protected override object GetFormInternal()
        {
            return new AnalyzaProdejuForm(this);
        }
    }

    public class AnalyzaProdejuForm : FormQuery<DS_PohybProduktu, AnalyzaProdejuDs>
    {
        public AnalyzaProdejuForm(AXFormTask task = null) : base(task)
        {
        }

        /// <summary>
        /// The base load runs first so the pivot and its saved layout are in place. A missing table
        /// or pivot yields null, and the adjustment is then skipped.
        /// </summary>
        protected override void OnAfterLoaded(object sender, EventArgs e)
        {
            base.OnAfterLoaded(sender, e);
            NastavVazeneUkazatele(Tabulka?.Pivot);
        }

        private void NastavVazeneUkazatele(AXPivotViewControl pivot)
        {
            if (pivot == null)
            {
                return;
            }

            MigrujStarePoleMarze(pivot);
            DejNeboVytvorPole(pivot, "Castka", "Částka");
            DejNeboVytvorPole(pivot, "CastkaSklad", "Skladová částka");

            // The expressions work on sums, not on individual rows. With Castka summing to 200 and
            // CastkaSklad to 150, margin is 50/200*100 = 25.00 and markup is 50/150*100 = 33.33. A
            // zero divisor yields 0.
            NastavVazenePole(
                pivot,
                "MarzeProcenta",
                "Marže %",
                "Iif(Sum([Castka]) = 0, ToDecimal(0), Round((Sum([Castka]) - Sum([CastkaSklad])) / Sum([Castka]) * 100, 2))");
            NastavVazenePole(
                pivot,
                "PrirazkaProcenta",
                "Přirážka %",
                "Iif(Sum([CastkaSklad]) = 0, ToDecimal(0), Round((Sum([Castka]) - Sum([CastkaSklad])) / Sum([CastkaSklad]) * 100, 2))");
        }

        private void MigrujStarePoleMarze(AXPivotViewControl pivot)
        {
            var stara = pivot.Columns
                .OfType<AXPivotField>()
                .Where(field => field.FieldName == "MarzeProc" || field.FieldName == "MarzeProcent")
                .ToArray();

            if (stara.Length == 0)
            {
                return;
            }

            foreach (var field in stara)
            {
                field.FieldName = "MarzeProcenta";
                field.Caption = "Marže %";
            }
        }

        /// <summary>
        /// Reads the layout check before it might add a field, then configures every column
        /// carrying the given FieldName. The area is forced only when the saved layout does not
        /// already place the field.
        /// </summary>
        private void NastavVazenePole(AXPivotViewControl pivot, string fieldName, string caption, string expression)
        {
            var layoutObsahujePole = LayoutObsahujePole(pivot, fieldName);
            var fields = pivot.Columns
                .OfType<AXPivotField>()
                .Where(field => field.FieldName == fieldName)
                .ToArray();

            if (fields.Length == 0)
            {
                fields = new[] { DejNeboVytvorPole(pivot, fieldName, caption) };
            }

            foreach (var field in fields)
            {
                field.BindExpressionSourceFields = true;
                field.ForceExpressionToDataArea = !layoutObsahujePole;
                field.Caption = caption;
                field.UnboundType = DevExpress.Data.UnboundColumnType.Decimal;
                field.UnboundExpression = expression;
                field.Mask = "##0.00 '%'";
            }
        }

        /// <summary>
        /// Scans the saved XML layout for property elements named FieldName with a matching value.
        /// For MarzeProcenta the old names also count, so a layout that still lists a renamed field
        /// keeps its placement.
        /// </summary>
        private bool LayoutObsahujePole(AXPivotViewControl pivot, string fieldName)
        {
            if (pivot.Layout == null)
            {
                return false;
            }

            var fieldNames = new HashSet<string>(StringComparer.Ordinal) { fieldName };
            if (fieldName == "MarzeProcenta")
            {
                fieldNames.Add("MarzeProc");
                fieldNames.Add("MarzeProcent");
            }

            return pivot.Layout.Descendants("property")
                .Any(property => (string)property.Attribute("name") == "FieldName"
                    && fieldNames.Contains(property.Value));
        }

        /// <summary>
        /// Returns the first column with the name, or appends a new field named "pivot_" plus the
        /// name with ColumnIndex -1.
        /// </summary>
        private AXPivotField DejNeboVytvorPole(AXPivotViewControl pivot, string fieldName, string caption)
        {
            var field = pivot.Columns
                .OfType<AXPivotField>()
                .FirstOrDefault(x => x.FieldName == fieldName);
            if (field != null)
            {
                return field;
            }

            field = new AXPivotField(this, "pivot_" + fieldName)
            {
                FieldName = fieldName,
                Caption = caption,
                ColumnIndex = -1
            };
            pivot.Columns.Add(field);
            return field;
        }
    }
}
