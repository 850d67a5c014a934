/*
 * Registers a task that sets its Name and Caption and, from GetFormInternal, returns a new generic
 * FormCiselnik form bound to the SkupinaDPH type.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikSkupinyDPH : Uloha
    {
        #region konstruktory
        public CiselnikSkupinyDPH()
        {
            this.Name = "CiselnikSkupinyDPH";
            this.Caption = "Skupiny DPH";
        }
        #endregion

        protected override object GetFormInternal()
        {
            return new FormCiselnik<SkupinaDPH>();
        }

    }
}
