/*
 * Task named KnihaDokladu with the caption Doklady that opens a generic FormKniha over Doklad
 * records, created without this task.
 */
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    public class KnihaDokladu : Uloha
    {
        public KnihaDokladu()
        {
            this.Name = "KnihaDokladu";
            this.Caption = "Doklady";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<Doklad>();
        }
    }
}
