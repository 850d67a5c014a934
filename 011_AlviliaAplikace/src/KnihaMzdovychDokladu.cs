/*
 * Task named KnihaMzdovychDokladu with a fixed caption; each form request returns a generic
 * FormKniha listing MzdovyDoklad records.
 */
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    public class KnihaMzdovychDokladu : Uloha
    {
        public KnihaMzdovychDokladu()
        {
            this.Name = "KnihaMzdovychDokladu";
            this.Caption = "Mzdové doklady";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<MzdovyDoklad>();
        }
    }
}
