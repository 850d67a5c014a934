/*
 * Task for recalculating stock prices. It passes itself to PrepocetSkladovychCenForm, unlike the
 * card tasks, which pass null.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class PrepocetSkladovychCenTask : Uloha
{
    public PrepocetSkladovychCenTask()
    {
        Name    = nameof(PrepocetSkladovychCenTask);
        Caption = "Přepočet skladových cen";
    }

    protected override object GetFormInternal()
    {
        return new PrepocetSkladovychCenForm(this);
    }
}
