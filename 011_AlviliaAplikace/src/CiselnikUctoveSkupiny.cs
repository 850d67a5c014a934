/*
 * Registers a task that sets its Name and Caption and, from GetFormInternal, returns a new generic
 * FormCiselnik form bound to the UctovaSkupina type.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikUctoveSkupiny : Uloha
    {
        #region konstruktory
        public CiselnikUctoveSkupiny()
        {
            this.Name = "CiselnikUctoveSkupiny";
            this.Caption = "Účtové skupiny";
        }
        #endregion

        protected override object GetFormInternal()
        {
            return new FormCiselnik<UctovaSkupina>();
        }
    }
}
