/*
 * Registers a task that sets its Name and Caption and, from GetFormInternal, returns a new generic
 * FormCiselnik form bound to the UctovaTrida type.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikUctoveTridy : Uloha
    {
        #region konstruktory
        public CiselnikUctoveTridy()
        {
            this.Name = "CiselnikUctoveTridy";
            this.Caption = "Účtové třídy";
        }
        #endregion

        protected override object GetFormInternal()
        {
            return new FormCiselnik<UctovaTrida>();
        }
    }
}
