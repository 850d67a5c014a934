/*
 * Task for the warehouse card. It returns a generic card form over Sklad, and no task is passed.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class KartaSkladu : Uloha
{
    public KartaSkladu()
    {
        Name    = nameof(KartaSkladu);
        Caption = "Sklad";
    }

    protected override object GetFormInternal()
    {
        return new FormKarta<Sklad>(null);
    }
}
