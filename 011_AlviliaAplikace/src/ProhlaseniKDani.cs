/*
 * Defines a task captioned "Prohlášení k dani" that opens a new ProhlaseniKDaniForm, passing
 * itself in.
 */
using Alvilia.Aplikace;

namespace Alvilia.Aplikace
{
    public class ProhlaseniKDani : Uloha
    {
        public ProhlaseniKDani()
        {
            this.Caption = "Prohlášení k dani";
        }

        protected override object GetFormInternal()
        {
            return new ProhlaseniKDaniForm(this);
        }
    }
}
