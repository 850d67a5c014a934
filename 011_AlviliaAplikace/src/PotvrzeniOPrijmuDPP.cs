/*
 * A task that sets its caption and creates a form bound to itself.
 */
using Torravio.Model;

namespace Alvilia.Aplikace;

public class PotvrzeniOPrijmuDPP : Uloha
{
    public PotvrzeniOPrijmuDPP()
    {
        base.Caption = "Potvrzení o příjmu";
    }

    protected override object GetFormInternal()
    {
        // Each call builds a fresh form.
        return new PotvrzeniOPrijmuDPPForm(this);
    }
}
