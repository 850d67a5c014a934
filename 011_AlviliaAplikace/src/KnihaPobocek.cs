/*
 * A task captioned "Pobočky" that returns the shared AdresarSubjektuForm for Pobocka, passing
 * itself to the form.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KnihaPobocek : Uloha
    {
        public KnihaPobocek()
        {
            Name = "KnihaPobocek";
            Caption = "Pobočky";
        }

        protected override object GetFormInternal()
        {
            return new AdresarSubjektuForm<Pobocka>(this);
        }
    }
}
