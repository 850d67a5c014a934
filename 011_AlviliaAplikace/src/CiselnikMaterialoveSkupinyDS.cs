using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Declares the material-group codebook task, which opens a FormCiselnik over
    /// DS_MaterialovaSkupina created with a null task.
    /// </summary>
    public class CiselnikMaterialoveSkupinyDS : Uloha
    {
        public CiselnikMaterialoveSkupinyDS()
        {
            Name = "CiselnikMaterialoveSkupinyDS";
            Caption = "Materiálové skupiny DS";
        }
        protected override object GetFormInternal()
        {
            return new FormCiselnik<DS_MaterialovaSkupina>(null);
        }
    }
}
