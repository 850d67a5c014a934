/*
 * Declares the local sales-analysis task, registered under the name AnalyzaProdejuLokalni, which
 * opens a FormKniha over DS_PohybProduktu.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class AnalyzaProdejuTaskLokalni : Uloha
    {
        public AnalyzaProdejuTaskLokalni()
        {
            Name = "AnalyzaProdejuLokalni";
            Caption = "Analýza prodejů (lokální)";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<DS_PohybProduktu>(this);
        }
    }
}
