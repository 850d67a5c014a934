/*
 * Task named KartaSouhrnnehoHlaseni with its caption; each form request returns a new
 * FormKartaSouhrnneHlaseni.
 */
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class KartaSouhrnnehoHlaseni : Uloha
    {
        public KartaSouhrnnehoHlaseni()
        {
            this.Name = "KartaSouhrnnehoHlaseni";
            this.Caption = "Souhrnné hlášení DPH";
        }

        protected override object GetFormInternal()
        {
            return new FormKartaSouhrnneHlaseni();
        }

    }

}
