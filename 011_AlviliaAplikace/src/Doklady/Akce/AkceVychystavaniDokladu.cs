/*
 * Lists VyhledaniPredPohybuProduktu rows whose PredPohyb belongs to a selected Doklad. The keys
 * are compared with the Doklad reference itself, not its Oid path.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class AkceVychystavaniDokladu : PojmenovanaAkceVazby<VyhledaniPredPohybuProduktu>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("PredPohyb.Doklad", DejKliceVybranychDatVolajicihoPrvku());
        }     
    }
}
