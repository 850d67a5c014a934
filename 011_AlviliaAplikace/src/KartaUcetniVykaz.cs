/*
 * Task that opens FormKartaUcetniVykaz; its constructor sets only Caption, not Name.
 */
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class kartaUcetniVykaz : Uloha
    {
        public kartaUcetniVykaz()
        {
            this.Caption = "Účetní výkaz";
        }

        protected override object GetFormInternal()
        {
            return new FormKartaUcetniVykaz();
        }
    }
}
