/*
 * Task that sets only a caption, with no Name, and returns a generic FormKniha listing
 * PlatbaProdejky records.
 */
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    public class KnihaPlatebProdejek : Uloha
    {
        public KnihaPlatebProdejek()
        {
            this.Caption = "Platby prodejek";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<PlatbaProdejky>();
        }
    }
}
