/*
 * Task named kartaUzaverkaPokladny, captioned "Uzávěrka pokladny"; each form request returns a new
 * FormKartaUzaverkaPokladny.
 */
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class kartaUzaverkaPokladny : Uloha
    {
        public kartaUzaverkaPokladny()
        {
            this.Name = "kartaUzaverkaPokladny";
            this.Caption = "Uzávěrka pokladny";
        }

        protected override object GetFormInternal()
        {
            return new FormKartaUzaverkaPokladny();
        }
    }
}
