/*
 * Task with the DVS settlement caption that opens a kartaVyuctovaniDVSForm. It sets no Name and
 * passes itself to no form.
 */
using Alvilia.Aplikace.Forms;
using Torravio.Framework;
using System;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class kartaVyuctovaniDVS : Uloha
    {
        public kartaVyuctovaniDVS()
        {
            Caption = "Vyúčtování daně vybírané srážkou";
        }
        protected override Object GetFormInternal()
        {
            return new kartaVyuctovaniDVSForm();
        }
    }
}
