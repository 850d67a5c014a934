using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Declares the account-group codebook task, which opens a FormCiselnik over DS_UctovaSkupina
    /// created with a null task.
    /// </summary>
    public class CiselnikUctoveSkupinyDS : Uloha
    {
        public CiselnikUctoveSkupinyDS()
        {
            Name = "CiselnikUctoveSkupinyDS";
            Caption = "Účtové skupiny DS";
        }
        protected override object GetFormInternal()
        {
            return new FormCiselnik<DS_UctovaSkupina>(null);
        }
    }
}
