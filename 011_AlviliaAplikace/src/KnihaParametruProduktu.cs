/*
 * Task named "KnihaParametruProduktu" that opens a FormKniha list of ParametrProduktu records, the
 * entity KartaParametruProduktu edits as a card.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class KnihaParametruProduktu : Uloha
{
    public KnihaParametruProduktu()
    {
        Name = "KnihaParametruProduktu";
        Caption = "Parametry produktu";
    }
    
    protected override object GetFormInternal()
    {
        return new FormKniha<ParametrProduktu>();
    }
}
