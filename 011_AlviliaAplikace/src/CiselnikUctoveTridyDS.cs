using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Declares the account-class codebook task, which opens a FormCiselnik over DS_UctovaTrida
    /// created with a null task.
    /// </summary>
    public class CiselnikUctoveTridyDS : Uloha
    {
        public CiselnikUctoveTridyDS()
        {
            Name = "CiselnikUctoveTridyDS";
            Caption = "Účtové třídy DS";
        }
        protected override object GetFormInternal()
        {
            return new FormCiselnik<DS_UctovaTrida>(null);
        }
    }
}
