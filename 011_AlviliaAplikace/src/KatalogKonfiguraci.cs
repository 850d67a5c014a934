/*
 * Task named "KatalogKonfiguraci" that opens a FormKniha list of Konfigurace records, sharing its
 * caption with KartaKonfigurace.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class KatalogKonfiguraci : Uloha {
    public KatalogKonfiguraci() {
        Name = "KatalogKonfiguraci";
        Caption = "Konfigurace";
    }

    protected override object GetFormInternal() {
        return new FormKniha<Konfigurace>();
    }
}
