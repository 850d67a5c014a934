using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Definuje úlohu číselníku sestavení.
    /// </summary>
    public class CiselnikSestaveni : Uloha
    {
        protected override object GetFormInternal()
        {
            // The form is created with no owning task.
            return new FormCiselnik<Sestaveni>(null);
        }
    }
}
