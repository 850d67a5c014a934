/*
 * Defines a task deriving from Uloha with a fixed Name and Caption, whose GetFormInternal returns
 * a new FormCiselnik of Eshop.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class CiselnikEshopy : Uloha
{
    public CiselnikEshopy()
        : base()
    {
        Name = "CiselnikEshopy";
        Caption = "Eshopy";
    }

    protected override object GetFormInternal()
    {
        return new FormCiselnik<Eshop>();
    }
}
