/*
 * A task captioned "Banka" that builds a new FormKarta card for Banka with the form's
 * parameterless constructor.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KartaBanky : Uloha
    {
        public KartaBanky()
        {
            Name = "KartaBanky";
            Caption = "Banka";
        }

        protected override object GetFormInternal()
        {
            return new FormKarta<Banka>();
        }
    }
}
