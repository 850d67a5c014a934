/*
 * Task named KnihaPrijemek with the caption Příjemky; each form request returns a generic
 * FormKniha listing Prijemka records.
 */
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    public class KnihaPrijemek : Uloha
    {
        public KnihaPrijemek()
        {
            this.Name = "KnihaPrijemek";
            this.Caption = "Příjemky";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<Prijemka>();
        }
    }
}
