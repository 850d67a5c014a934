using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Declares the income-statement details codebook task, which opens a FormCiselnik over
    /// DS_VysledovkaDetail created without a task.
    /// </summary>
    public class CiselnikDetailyVysledovky : Uloha
    {
        public CiselnikDetailyVysledovky()
        {
            Name = "CiselnikDetailyVysledovky";
            Caption = "Detaily výsledovky";
        }
        protected override object GetFormInternal()
        {
            return new FormCiselnik<DS_VysledovkaDetail>(null);
        }
    }
}
