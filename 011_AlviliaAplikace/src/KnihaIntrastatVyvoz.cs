/*
 * A Uloha named KnihaIntrastatVyvoz whose GetFormInternal returns a new FormKniha over
 * IntrastatVyvoz records on each call.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KnihaIntrastatVyvoz : Uloha
    {
        public KnihaIntrastatVyvoz()
        {
            Name = "KnihaIntrastatVyvoz";
            Caption = "Kniha hlášení Intrastat vývoz";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<IntrastatVyvoz>();
        }
    }
}
