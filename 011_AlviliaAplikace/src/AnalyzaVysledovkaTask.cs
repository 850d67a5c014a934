/*
 * Declares the income-statement task, which opens a FormKniha listing DS_ObratUctu records.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class AnalyzaVysledovkaTask : Uloha
    {
        public AnalyzaVysledovkaTask()
        {
            Name = "AnalyzaVysledovkaTask";
            Caption = "Výsledovka";
        }
        protected override object GetFormInternal()
        {
            return new FormKniha<DS_ObratUctu>(this);
        }
    }
}
