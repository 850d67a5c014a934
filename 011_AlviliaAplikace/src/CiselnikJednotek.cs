/*
 * Defines a task deriving from Uloha that sets its Name and Caption and overrides GetFormInternal
 * to return a new FormCiselnik of Jednotka.
 */
namespace Alvilia.Aplikace
{
    using Alvilia.Aplikace.Forms;

    public class CiselnikJednotek : Uloha
    {
        public CiselnikJednotek()
            : base()
        { 
            this.Name = "CiselnikJednotek";
            this.Caption = "Jednotky";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<Jednotka>();
        }
    }
}
