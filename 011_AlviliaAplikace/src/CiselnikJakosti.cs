/*
 * Defines a task deriving from Uloha that sets its Name and Caption and overrides GetFormInternal
 * to return a new FormCiselnik of Jakost.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikJakosti : Uloha
    {
        public CiselnikJakosti()
        {            
            this.Name = "CiselnikJakosti";
            this.Caption = "Jakosti";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<Jakost>();
        }
    }
}
