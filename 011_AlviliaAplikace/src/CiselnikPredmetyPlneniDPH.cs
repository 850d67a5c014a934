/*
 * Registers a task that sets its Name and Caption and, from GetFormInternal, returns a new generic
 * FormCiselnik form bound to the PredmetPlneniDPH type.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikPredmetyPlneniDPH : Uloha
    {
        #region konstruktory
        public CiselnikPredmetyPlneniDPH()
        {
            this.Name = "CiselnikPredmetyPlneniDPH";
            this.Caption = "Předměty plnění DPH";
        }
        #endregion

        protected override object GetFormInternal()
        {
            return new FormCiselnik<PredmetPlneniDPH>();
        }
    }
}
