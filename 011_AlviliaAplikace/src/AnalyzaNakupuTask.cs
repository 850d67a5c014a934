/*
 * Declares the purchase-analysis task, whose form is a FormQuery over DS_PohybProduktu shaped by
 * AnalyzaNakupuDs.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class AnalyzaNakupuTask : Uloha
    {
        public AnalyzaNakupuTask()
        {
            Name = "AnalyzaNakupuTask";
            Caption = "Analýza nákupů";
        }
        protected override object GetFormInternal()
        {
            return new FormQuery<DS_PohybProduktu, AnalyzaNakupuDs>(this);
        }
    }
}
