using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Declares the income-statement groups codebook task, which opens a FormCiselnik over
    /// DS_VysledovkaSkupina created without a task.
    /// </summary>
    public class CiselnikSkupinyVysledovky : Uloha
    {
        public CiselnikSkupinyVysledovky()
        {
            Name = "CiselnikSkupinyVysledovky";
            Caption = "Skupiny výsledovky";
        }
        protected override object GetFormInternal()
        {
            return new FormCiselnik<DS_VysledovkaSkupina>(null);
        }
    }
}
