using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Declares the income-statement totals codebook task, which opens a FormCiselnik over
    /// DS_VysledovkaCelkem created without a task.
    /// </summary>
    public class CiselnikCelkemVysledovky : Uloha
    {
        public CiselnikCelkemVysledovky()
        {
            Name = "CiselnikCelkemVysledovky";
            Caption = "Výsledovka celkem";
        }
        protected override object GetFormInternal()
        {
            return new FormCiselnik<DS_VysledovkaCelkem>(null);
        }
    }
}
