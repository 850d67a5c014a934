/*
 * Defines a task deriving from Uloha that sets its Name and Caption and overrides GetFormInternal
 * to return a new FormCiselnik of SkupinaSlevy, the discount groups.
 */
namespace Alvilia.Aplikace
{
    using Alvilia.Aplikace.Forms;

    public class CiselnikSkupinySlevy : Uloha
    {
        public CiselnikSkupinySlevy()
            : base()
        { 
            this.Name = "CiselnikSkupinySlevy";
            this.Caption = "Slevové skupiny";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<SkupinaSlevy>();
        }
    }
}
