/*
 * Task with no name or caption set here. Its form is FormUlohaEvidenceLih37, created without a
 * task.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class UlohaEvidenceLih37 : Uloha
{
    public UlohaEvidenceLih37()
    {
    }

    protected override object GetFormInternal()
    {
        return new FormUlohaEvidenceLih37(null);
    }
}
