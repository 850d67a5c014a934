/*
 * Registers the task that opens a generic code-list form over DruhVydelecneCinnosti records,
 * captioned as employment relationships.
 */
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class CiselnikDruhVydelecneCinnosti : Uloha
    {
        public CiselnikDruhVydelecneCinnosti()
        {
            Name = "CiselnikDruhVydelecneCinnosti";
            Caption = "Pracovněprávní vztahy";
        }

        protected override object GetFormInternal()
        {
            return new Forms.FormCiselnik<DruhVydelecneCinnosti>();
        }
    }
}
