/*
 * Task named KnihaPrevodek with the caption Převodky; each form request returns a generic
 * FormKniha listing Prevodka records.
 */
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    public class KnihaPrevodek : Uloha
    {
        public KnihaPrevodek()
        {
            this.Name = "KnihaPrevodek";
            this.Caption = "Převodky";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<Prevodka>();
        }
    }
}
