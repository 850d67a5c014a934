/*
 * Task named KnihaInventuraZasob with a fixed caption; each form request returns a generic
 * FormKniha listing InventuraZasob records.
 */
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    public class KnihaInventuraZasob : Uloha
    {
        public KnihaInventuraZasob()
        {
            this.Name = "KnihaInventuraZasob";
            this.Caption = "Inventury zásob";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<InventuraZasob>();
        }
    }
}
