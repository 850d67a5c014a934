/*
 * Limits RadekPokladnihoDokladu rows to those whose Doklad Oid is among the selected keys, as a
 * single IN criterion.
 */
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class RadkyPokladnyAkce : PojmenovanaAkceVazby<RadekPokladnihoDokladu>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Doklad.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
