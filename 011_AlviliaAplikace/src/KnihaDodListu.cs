/*
 * Task named KnihaDodListu whose caption is chosen between two texts by
 * SupervisorKlasikCore.Projekt2010 at construction; its form is a FormKnihaDodacichListu given
 * this task.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    public class KnihaDodListu : Uloha
    {
        public KnihaDodListu()
        {
            this.Name = "KnihaDodListu";
            this.Caption = SupervisorKlasikCore.Projekt2010 ? "Dodací listy" : "DL/prodejky";
        }

        protected override object GetFormInternal()
        {
            
        return new FormKnihaDodacichListu(this);
        }
    }
}
