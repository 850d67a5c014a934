/*
 * Task with the DPZC settlement caption that opens a kartaVyuctovaniDPZCForm. It sets no Name, and
 * the form gets no reference back to it.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;
using System;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class kartaVyuctovaniDPZC : Uloha
    {
        public kartaVyuctovaniDPZC()
        {
            Caption = "Vyúčtování daně z příjmů ze závislé činnosti";
        }
        protected override Object GetFormInternal()
        {
            return new kartaVyuctovaniDPZCForm();
        }
    }
}
