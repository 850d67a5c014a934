/*
 * Task named KartaUcetniRok, captioned "Účetní rok", opening the generic card form for UcetniRok
 * records.
 */
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class KartaUcetniRok : Uloha
    {
        public KartaUcetniRok()
        {
            this.Name = "KartaUcetniRok";
            this.Caption = "Účetní rok";
        }

        protected override object GetFormInternal()
        {
            return new Forms.FormKarta<UcetniRok>();
        }

    }

}
