/*
 * Task named KnihaPreceneniSalda with a fixed caption; each form request returns a generic
 * FormKniha listing RadekPreceneniSalda records.
 */
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    public class KnihaPreceneniSalda : Uloha
    {
        public KnihaPreceneniSalda()
        {
            this.Name = "KnihaPreceneniSalda";
            this.Caption = "Přecenění položek salda";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<RadekPreceneniSalda>();
        }
    }
}
