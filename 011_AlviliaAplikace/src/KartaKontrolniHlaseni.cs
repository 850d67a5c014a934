/*
 * Task named KartaKontrolniHlaseni with its caption; each form request returns a new
 * FormKartaKontrolniHlaseni.
 */
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class KartaKontrolniHlaseni : Uloha
    {
        public KartaKontrolniHlaseni()
        {
            this.Name = "KartaKontrolniHlaseni";
            this.Caption = "Kontrolní hlášení DPH";
        }

        protected override object GetFormInternal()
        {
            return new FormKartaKontrolniHlaseni();
        }

    }

}
