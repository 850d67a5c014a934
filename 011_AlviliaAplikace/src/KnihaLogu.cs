/*
 * Task that opens a FormKniha list of LogUdalosti records; it sets Caption but not Name.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class KnihaLogu : Uloha
{
    public KnihaLogu()
    {
        Caption = "Logování";
    }
    
    protected override object GetFormInternal()
    {
        return new FormKniha<LogUdalosti>();
    }
}
