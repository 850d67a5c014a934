/*
 * Defines a task deriving from Uloha with a fixed Name and Caption, whose GetFormInternal returns
 * a FormKniha of CenikNaObdobi rather than a FormCiselnik.
 */
namespace Alvilia.Aplikace;

using Forms;

public class CiselnikObdobiCeniku : Uloha
{
    public CiselnikObdobiCeniku()
        : base()
    {
        this.Name = "CiselnikObdobiCeniku";
        this.Caption = "Ceníky";
    }

    protected override object GetFormInternal()
    {
        return new FormKniha<CenikNaObdobi>();
    }
}
