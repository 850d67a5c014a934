/*
 * A task captioned "Bankovní účet" that returns a new FormKarta card for BankovniUcet, passing
 * itself to the form.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KartaBankovnihoUctu : Uloha
    {
        public KartaBankovnihoUctu()
        {
            Caption = "Bankovní účet";
        }

        protected override object GetFormInternal()
        {
            return new FormKarta<BankovniUcet>(this);
        }
    }
}
