/*
 * Task named KnihaObecnychDokladu with a fixed caption; each form request returns a generic
 * FormKniha over ObecnyUcetniDoklad records, created without this task.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    public class KnihaObecnychDokladu : Uloha
    {
        public KnihaObecnychDokladu()
        {
            this.Name = "KnihaObecnychDokladu";
            this.Caption = "Obecné účetní doklady";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<ObecnyUcetniDoklad>();
        }
    }
}
