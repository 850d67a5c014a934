/*
 * Task named KartaDPH, captioned "Záznam DPH", whose form is the generic card for RadekDPH
 * records.
 */
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class KartaDPH : Uloha
    {
        public KartaDPH()
        {
            this.Name = "KartaDPH";
            this.Caption = "Záznam DPH";
        }

        protected override object GetFormInternal()
        {
            return new Forms.FormKarta<RadekDPH>();
        }
    }
}
