/*
 * Task named KnihaPokladnichDokladu with a fixed caption; each form request returns a generic
 * FormKniha listing PokladniDoklad records.
 */
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    public class KnihaPokladnichDokladu : Uloha
    {
        public KnihaPokladnichDokladu()
        {
            this.Name = "KnihaPokladnichDokladu";
            this.Caption = "Kniha pokladních dokladů";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<PokladniDoklad>();
        }
    }
}
