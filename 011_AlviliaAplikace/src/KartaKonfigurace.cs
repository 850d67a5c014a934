/*
 * Task named "KartaKonfigurace" that opens a generic FormKarta card for Konfigurace records,
 * without passing itself.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class KartaKonfigurace : Uloha
{
    public KartaKonfigurace()
    {
        Name = "KartaKonfigurace";
        Caption = "Konfigurace";
    }
    
    protected override object GetFormInternal()
    {
        return new FormKarta<Konfigurace>();
    }
}
