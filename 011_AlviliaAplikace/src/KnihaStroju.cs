/*
 * Task listing machines. Only the caption is set, and its form is FormKnihaStroju with no task.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class KnihaStroju : Uloha
{
    public KnihaStroju()
    {
        Caption = "Stroje";
    }

    protected override object GetFormInternal()
    {
        return new FormKnihaStroju(null);
    }
}
