/*
 * Filters PohybProduktu rows to those of a selected Doklad on the Výdej side, mirroring the Příjem
 * filter above.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class AkceVydejuPrevodek : PojmenovanaAkceVazby<PohybProduktu>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Doklad.Oid", DejKliceVybranychDatVolajicihoPrvku()) &
                new BinaryOperator("Strana", DruhPrijemVydejEnum.Výdej);
        }
    }
}
