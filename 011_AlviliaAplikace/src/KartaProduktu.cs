/*
 * Task named "KartaProduktu" that opens a new FormKartaProduktu each time its form is requested.
 */
using Torravio.Framework.Application;

namespace Alvilia.Aplikace;

public class KartaProduktu : Uloha
{
    public KartaProduktu()
    {
        Name = "KartaProduktu";
        Caption = "Produkt";
    }

    protected override object GetFormInternal()
    {
        return new FormKartaProduktu();
    }
}
