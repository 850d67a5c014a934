/*
 * Link action over Produkt whose filter matches every product whose RodicVarianty Oid is among the
 * Oids selected in the calling element.
 */
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace;

public class VariantyProduktuAkce : PojmenovanaAkceVazby<Produkt>
{

    public override CriteriaOperator DejFiltrVazby()
    {
        return new InOperator($"{nameof(Produkt.RodicVarianty)}.{nameof(Produkt.Oid)}", DejOidVybranychDatVolajicihoPrvku());
    }
}
