/*
 * Declares the accounts codebook task, which opens a FormCiselnik over DS_Ucet created with a null
 * task instead of this one.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikUctyDS : Uloha
    {
        public CiselnikUctyDS()
        {
            Name = "CiselnikUctyDS";
            Caption = "Účty DS";
        }
        protected override object GetFormInternal()
        {
            return new FormCiselnik<DS_Ucet>(null);
        }
    }
}
