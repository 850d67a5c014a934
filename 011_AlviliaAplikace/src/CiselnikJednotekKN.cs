/*
 * A Uloha named CiselnikJednotekKN whose GetFormInternal returns a new FormCiselnik over
 * JednotkaKN records on each call.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikJednotekKN : Uloha
    {
        public CiselnikJednotekKN()
        {
            Name = "CiselnikJednotekKN";
            Caption = "Jednotky KN pro Intrastat";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<JednotkaKN>();
        }
    }
}
