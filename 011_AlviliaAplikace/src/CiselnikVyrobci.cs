/*
 * Defines a task deriving from Uloha that sets its Name and Caption and overrides GetFormInternal
 * to return a new FormCiselnik of Vyrobce, the manufacturers list.
 */
namespace Alvilia.Aplikace
{
    using Alvilia.Aplikace.Forms;

    public class CiselnikVyrobci : Uloha
    {
        public CiselnikVyrobci()
            : base()
        { 
            this.Name = "CiselnikVyrobci";
            this.Caption = "Výrobci";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<Vyrobce>();
        }
    }
}
