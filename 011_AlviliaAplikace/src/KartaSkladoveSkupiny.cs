/*
 * Task captioned as a warehouse group. Its form is a generic card over SkupinaSkladu, created with
 * no owning task.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class KartaSkladoveSkupiny : Uloha
{
    public KartaSkladoveSkupiny()
    {
        Name    = nameof(KartaSkladoveSkupiny);
        Caption = "Skladová skupina";
    }

    protected override object GetFormInternal()
    {
        return new FormKarta<SkupinaSkladu>(null);
    }
}
