/*
 * Task named "KartaKonfiguratoru" that opens a generic FormKarta card for Konfigurator records,
 * not the FormKonfiguratorKonfigurace form.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class KartaKonfiguratoru : Uloha
{
    public KartaKonfiguratoru()
    {
        Name = "KartaKonfiguratoru";
        Caption = "Konfigurátor";
    }
    
    protected override object GetFormInternal()
    {
        return new FormKarta<Konfigurator>();
    }
}
