/*
 * Task named KartaSaldokonta, captioned "Položka saldokonta", opening the generic card form for
 * PolozkaSaldokonta records.
 */
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class KartaSaldokonta : Uloha
    {
        public KartaSaldokonta()
        {
            this.Name = "KartaSaldokonta";
            this.Caption = "Položka saldokonta";
        }

        protected override object GetFormInternal()
        {
            return new Forms.FormKarta<PolozkaSaldokonta>();
        }
    }
}
