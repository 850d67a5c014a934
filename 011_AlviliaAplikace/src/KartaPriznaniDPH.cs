/*
 * Task named KartaPriznaniDPH with its caption; each form request creates a new
 * FormKartaPriznaniDPH.
 */
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class KartaPriznaniDPH : Uloha
    {
        public KartaPriznaniDPH()
        {
            this.Name = "KartaPriznaniDPH";
            this.Caption = "Přiznání DPH";
        }

        protected override object GetFormInternal()
        {
            return new FormKartaPriznaniDPH();
        }

    }

}
