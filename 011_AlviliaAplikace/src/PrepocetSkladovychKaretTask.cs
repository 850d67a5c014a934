/*
 * Task for the stock-card check. It passes itself as the owning task to
 * PrepocetSkladovychKaretForm.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class PrepocetSkladovychKaretTask : Uloha
{
    public PrepocetSkladovychKaretTask()
    {
        Name    = nameof(PrepocetSkladovychKaretTask);
        Caption = "Kontrola skladových karet";
    }

    protected override object GetFormInternal()
    {
        return new PrepocetSkladovychKaretForm(this);
    }
}
