/*
 * Task that opens a FormKarta card for Konfigurace under the Name "KartaKonfigurace", the same
 * Name and form type KartaKonfigurace uses.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class KonfiguratorKonfigurace : Uloha
{
    public KonfiguratorKonfigurace()
    {
        Name = "KartaKonfigurace";
        Caption = "Konfigurace";
    }
    
    protected override object GetFormInternal()
    {
        return new FormKarta<Konfigurace>();
    }
}
