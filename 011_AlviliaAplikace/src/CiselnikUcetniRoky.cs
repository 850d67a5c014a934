/*
 * Registers a task that sets its Name and Caption and, from GetFormInternal, returns a FormKniha
 * form bound to UcetniRok rather than a FormCiselnik.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikUcetniRoky : Uloha
    {
        #region konstruktory
        public CiselnikUcetniRoky()
        {
            this.Name = "CiselnikUcetniRoky";
            this.Caption = "Účetní roky";
        }
        #endregion

        protected override object GetFormInternal()
        {
            return new FormKniha<UcetniRok>();
        }
    }
}
