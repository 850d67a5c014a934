/*
 * Defines a task deriving from Uloha that sets its Name and Caption and overrides GetFormInternal
 * to return a new FormCiselnik of Cenik.
 */
namespace Alvilia.Aplikace
{
    using Alvilia.Aplikace.Forms;

    public class CiselnikCeniky : Uloha
    {
        public CiselnikCeniky()
            : base()
        { 
            this.Name = "CiselnikCeniky";
            this.Caption = "Cenové úrovně";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<Cenik>();
        }
    }
}
