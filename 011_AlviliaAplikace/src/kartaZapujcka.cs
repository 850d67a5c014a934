/*
 * Task for the loan card that sets only its caption and returns a new KartaZapujckaForm bound to
 * this task on each form request.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class kartaZapujcka : Uloha
    {
        public kartaZapujcka()
        {
            this.Caption = "Zápůjčka";
        }

        protected override object GetFormInternal()
        {
            return new KartaZapujckaForm(this);
        }
    }
}
