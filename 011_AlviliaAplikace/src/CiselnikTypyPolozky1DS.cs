using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Declares the item-type codebook task, which opens a FormCiselnik over DS_TypPolozky1 created
    /// with a null task.
    /// </summary>
    public class CiselnikTypyPolozky1DS : Uloha
    {
        public CiselnikTypyPolozky1DS()
        {
            Name = "CiselnikTypyPolozky1DS";
            Caption = "Typy položek DS";
        }
        protected override object GetFormInternal()
        {
            return new FormCiselnik<DS_TypPolozky1>(null);
        }
    }
}
