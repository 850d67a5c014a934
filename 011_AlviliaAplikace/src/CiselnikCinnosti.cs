/*
 * Registers a task that sets its Name and Caption and, from GetFormInternal, returns a new generic
 * FormCiselnik form bound to the Cinnost type.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikCinnosti : Uloha
    {
        #region konstruktory
        public CiselnikCinnosti()
        {
            this.Name = "CiselnikCinnosti";
            this.Caption = "Číselník činností";
        }
        #endregion

        protected override object GetFormInternal()
        {
            return new FormCiselnik<Cinnost>();
        }
    }
}
