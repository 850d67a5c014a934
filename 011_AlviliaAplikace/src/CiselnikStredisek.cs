/*
 * Registers a task that sets its Name and Caption and, from GetFormInternal, returns a new generic
 * FormCiselnik form bound to the Stredisko type.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikStredisek : Uloha
    {
        #region konstruktory
        public CiselnikStredisek()
        {
            this.Name = "CiselnikStredisek";
            this.Caption = "Číselník středisek";
        }
        #endregion

        protected override object GetFormInternal()
        {
            return new FormCiselnik<Stredisko>();
        }
    }
}
