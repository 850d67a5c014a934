/*
 * Registers a task captioned "Soubory" that opens FormSoubory with a null argument and returns
 * true for SpustitVZalozkach.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Dokumenty.Data
{
    public class SouborovySystem : Uloha
    {
        public SouborovySystem()
        {
            Caption = "Soubory";
        }

        public override bool? SpustitVZalozkach => true;

        protected override object GetFormInternal()
        {
            return new FormSoubory(null);
        }
    }
}
