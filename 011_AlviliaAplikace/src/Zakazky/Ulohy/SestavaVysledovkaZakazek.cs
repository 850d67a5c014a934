/*
 * Task that opens FormSestavaVysledovkaZakazek with no form task, under the caption set in its
 * constructor.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Zakazky.Ulohy
{
    public class SestavaVysledovkaZakazek : Uloha
    {
        public SestavaVysledovkaZakazek()
        {
            Caption = "Výsledovka za zakázky";
        }

        protected override object GetFormInternal()
        {
            return new FormSestavaVysledovkaZakazek(null);
        }
    }
}
