/*
 * Filters PohybProduktu rows to those belonging to a selected Doklad and recorded on the Příjem
 * side, with both conditions required.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class AkcePrimyPrevodek : PojmenovanaAkceVazby<PohybProduktu>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Doklad.Oid", DejKliceVybranychDatVolajicihoPrvku()) &
                new BinaryOperator("Strana", DruhPrijemVydejEnum.Příjem);
        }
    }
}
