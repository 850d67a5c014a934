/*
 * Registers a task that sets its Name and Caption and, from GetFormInternal, returns a new generic
 * FormCiselnik form bound to the VazbaStrediskoCinnost type.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikVazbyStrediskoCinnost : Uloha
    {
        #region konstruktory
        public CiselnikVazbyStrediskoCinnost()
        {
            this.Name = "CiselnikVazbyStrediskoCinnost";
            this.Caption = "Číselník vazeb stř. činnost";
        }
        #endregion

        protected override object GetFormInternal()
        {
            return new FormCiselnik<VazbaStrediskoCinnost>();
        }
    }
}
