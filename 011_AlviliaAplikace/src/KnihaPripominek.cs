/*
 * Task named "KnihaPripominek" that opens a FormCiselnik list of Pripominka records, passing
 * itself to the form.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class KnihaPripominek : Uloha
{
    public KnihaPripominek()
    {
        Name = "KnihaPripominek";
        Caption = "Připomínky";
    }

    protected override object GetFormInternal()
    {
        return new FormCiselnik<Pripominka>(this);
    }
}
