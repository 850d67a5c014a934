/*
 * Registers the user code-list task, which, unlike the others, creates FormCiselnik without a type
 * argument.
 */
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class CiselnikUzivatel : Uloha
    {
        public CiselnikUzivatel()
        {
            Name = "CiselnikUzivatel";
            Caption = "Uživatel";
        }

        protected override object GetFormInternal()
        {
            return new Forms.FormCiselnik();
        }
    }
}
