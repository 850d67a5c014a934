/*
 * Task named "KnihaGUID" that opens a FormKniha list of AXGUID records, passing itself to the
 * form.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class KnihaGUID : Uloha
{
    public KnihaGUID()
    {
        Name = "KnihaGUID";
        Caption = "Globální hledání";
    }
    
    protected override object GetFormInternal()
    {
        return new FormKniha<AXGUID>(this);
    }
}
