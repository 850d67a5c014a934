/*
 * Task for items to order. It sets only a caption and returns FormPolozkyKObjednani.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class PolozkyKObjednani : Uloha
{
    public PolozkyKObjednani()
    {
        Caption = "Položky k objednání";
    }

    protected override object GetFormInternal()
    {
        return new FormPolozkyKObjednani(null);
    }
}
