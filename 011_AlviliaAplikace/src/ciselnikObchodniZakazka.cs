/*
 * Registers two tasks that each open the generic code-list form under a fixed name and caption:
 * one for order states (StavZakazky) and one for order types (TypZakazky).
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace;

namespace Alvilia.Aplikace
{
    public class CiselnikStavuZakazky : Uloha
    {
        public CiselnikStavuZakazky()
        {
            Name = "CiselnikStavuZakazky";
            Caption = "Stavy zakázek";
        }

        protected override object GetFormInternal()
        {
            // The form is created without an owning task.
            return new FormCiselnik<StavZakazky>(null);
        }
    }

    public class CiselnikTypuZakazek : Uloha
    {
        public CiselnikTypuZakazek()
        {
            Name = "CiselnikTypuZakazek";
            Caption = "Typy zakázek";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<TypZakazky>(null);
        }
    }
}
