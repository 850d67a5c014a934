using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Declares the item codebook task, which opens a FormCiselnik over DS_Polozka created with a
    /// null task.
    /// </summary>
    public class CiselnikPolozkyDS : Uloha
    {
        public CiselnikPolozkyDS()
        {
            Name = "CiselnikPolozkyDS";
            Caption = "Položky DS";
        }
        protected override object GetFormInternal()
        {
            return new FormCiselnik<DS_Polozka>(null);
        }
    }
}
