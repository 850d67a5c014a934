/*
 * A task captioned "Bankovní účty" that returns a new FormCiselnik form listing BankovniUcet
 * records, built without arguments.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KnihaBankovnichUctu : Uloha
    {
        public KnihaBankovnichUctu()
        {
            Caption = "Bankovní účty";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<BankovniUcet>();
        }
    }
}
