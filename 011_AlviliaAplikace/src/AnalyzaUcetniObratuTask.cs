/*
 * Declares the accounting-turnover analysis task, which opens a FormQuery over DS_ObratUctu shaped
 * by DSObratUctuQueryDs.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class AnalyzaUcetniObratuTask : Uloha
    {
        public AnalyzaUcetniObratuTask()
        {
            Name = "AnalyzaUcetniObratuTask";
            Caption = "Analýza účetních obratů";
        }

        protected override object GetFormInternal()
        {
            return new FormQuery<DS_ObratUctu, DSObratUctuQueryDs>(this);
        }
    }
}
