/*
 * Task named KartaUctu, captioned "Účet", opening the generic card form for Ucet records.
 */
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class KartaUctu : Uloha
    {
        public KartaUctu()
        {
            this.Name = "KartaUctu";
            this.Caption = "Účet";
        }

        protected override object GetFormInternal()
        {
            return new Forms.FormKarta<Ucet>();
        }
    }
}
