/*
 * Declares the local purchase-analysis task, which opens a FormKniha over DS_PohybProduktu instead
 * of a query form.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class AnalyzaNakupuTaskLokalni : Uloha
    {
        public AnalyzaNakupuTaskLokalni()
        {
            Name = "AnalyzaNakupuTaskLokalni";
            Caption = "Analýza nákupů (lokální)";
        }
        protected override object GetFormInternal()
        {
            return new FormKniha<DS_PohybProduktu>(this);
        }
    }
}
