/*
 * A Uloha named KnihaIntrastatDovoz whose GetFormInternal returns a new FormKniha over
 * IntrastatDovoz records on each call.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KnihaIntrastatDovoz : Uloha
    {
        public KnihaIntrastatDovoz()
        {
            Name = "KnihaIntrastatDovoz";
            Caption = "Kniha hlášení Intrastat dovoz";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<IntrastatDovoz>();
        }
    }
}
