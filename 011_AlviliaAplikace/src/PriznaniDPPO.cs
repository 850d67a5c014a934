/*
 * A task that sets its caption when built and supplies a form bound to itself.
 */
namespace Alvilia.Aplikace;

public class PriznaniDPPO : Uloha
{
    public PriznaniDPPO()
    {
        Caption = "Příznání k DPPO";
    }

    protected override object GetFormInternal()
    {
        return new PriznaniDPPOForm(this);
    }
}
