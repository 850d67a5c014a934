/*
 * Defines a task deriving from Uloha with a fixed Name and Caption, whose GetFormInternal returns
 * a new FormCiselnik of ObalovyMaterial.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class CiselnikObalovyMaterial : Uloha
{
    public CiselnikObalovyMaterial()
        : base()
    {
        Name = "CiselnikObalovyMaterial";
        Caption = "Obalový materiál";
    }

    protected override object GetFormInternal()
    {
        return new FormCiselnik<ObalovyMaterial>();

    }
}
