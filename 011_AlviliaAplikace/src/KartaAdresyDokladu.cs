/*
 * Task named KartaAdresyDokladu with the caption Adresa; each form request returns a new
 * FormKartaAdresyDokladu that receives this task.
 */
using Alvilia.Aplikace.Forms;



namespace Alvilia.Aplikace
{
    public class KartaAdresyDokladu : Uloha
    {
        public KartaAdresyDokladu()
        {
            this.Name = "KartaAdresyDokladu";
            this.Caption = "Adresa";
        }

        protected override object GetFormInternal()
        {
            return new FormKartaAdresyDokladu(this);
        }
    }
}
