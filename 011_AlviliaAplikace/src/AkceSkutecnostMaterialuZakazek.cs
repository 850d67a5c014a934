/*
 * Keeps PohybProduktu movements whose order, or that order's parent, is among the caller's
 * selected keys, and whose DP.Strana is Neurceno. It derives from PojmenovanaAkceVazby directly,
 * so it reaches only one level of sub-orders.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class AkceSkutecnostMaterialuZakazek : PojmenovanaAkceVazby<PohybProduktu>
    {
        [AXProxy]
        public override CriteriaOperator DejFiltrVazby()
        {
            var kriteriumZakazky = new InOperator("Zakazka.Oid", DejKliceVybranychDatVolajicihoPrvku());
            var kriteriumPodzakazky = new InOperator("Zakazka.Parent.Oid", DejKliceVybranychDatVolajicihoPrvku());

            return (kriteriumZakazky | kriteriumPodzakazky) & new BinaryOperator("DP.Strana", DruhPrijemVydejEnum.Neurceno);
        }
    }

}
