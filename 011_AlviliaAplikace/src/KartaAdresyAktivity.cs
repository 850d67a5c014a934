/*
 * Task named KartaAdresyAktivity with the caption Adresa; each form request creates a
 * FormKartaAdresyAktivity bound to this task.
 */
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    public class KartaAdresyAktivity : Uloha
    {
        public KartaAdresyAktivity()
        {
            this.Name = "KartaAdresyAktivity";
            this.Caption = "Adresa";
        }

        protected override object GetFormInternal()
        {
            return new FormKartaAdresyAktivity(this);
        }
    }
}
