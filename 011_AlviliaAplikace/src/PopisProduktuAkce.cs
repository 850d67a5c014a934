/*
 * Link action over Produkt whose filter matches the product whose Oid equals the first Oid
 * selected in the calling element.
 */
using DevExpress.Data.Filtering;
using Torravio.Framework;
using System.Linq;

namespace Alvilia.Aplikace;

public class PopisProduktuAkce : PojmenovanaAkceVazby<Produkt>
{

    public override CriteriaOperator DejFiltrVazby()
    {
        return new BinaryOperator(nameof(Produkt.Oid), DejOidVybranychDatVolajicihoPrvku().FirstOrDefault());
    }
}
