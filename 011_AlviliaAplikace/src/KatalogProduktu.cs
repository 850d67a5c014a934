/*
 * Task named "KatalogProduktu" that opens a new FormKatalogProduktu each time its form is
 * requested.
 */
using Torravio.Framework.Application;

namespace Alvilia.Aplikace;

public class KatalogProduktu : Uloha
{
    public KatalogProduktu()
    {
        Name = "KatalogProduktu";
        Caption = "Produkty";
    }

    protected override object GetFormInternal()
    {
        return new FormKatalogProduktu();
    }
}
