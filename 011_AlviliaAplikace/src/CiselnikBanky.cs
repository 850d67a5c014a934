/*
 * Defines a task registered under its class name with the caption "Banky" that creates a code-list
 * form over Banka without passing itself in.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikBanky : Uloha
    {
        public CiselnikBanky()
        {
            this.Name = nameof(CiselnikBanky);
            this.Caption = "Banky";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<Banka>(null);
        }
    }
}
