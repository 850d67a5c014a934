/*
 * Task named KartaAdresyZakazky with the caption Adresa; each form request returns a new
 * FormKartaAdresyZakazky that receives this task.
 */
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    public class KartaAdresyZakazky : Uloha
    {
        public KartaAdresyZakazky()
        {
            this.Name = "KartaAdresyZakazky";
            this.Caption = "Adresa";
        }

        protected override object GetFormInternal()
        {
            return new FormKartaAdresyZakazky(this);
        }
    }
}
