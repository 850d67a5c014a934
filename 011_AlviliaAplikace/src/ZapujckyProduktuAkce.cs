/*
 * Filters loan rows to those whose product is among the calling element's selected records.
 */
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace;
public class ZapujckyProduktuAkce : PojmenovanaAkceVazby<RadekZapujcky>
{
    public override CriteriaOperator DejFiltrVazby()
    {
        return new InOperator("Produkt.Oid", DejKliceVybranychDatVolajicihoPrvku());
    }
}
