/*
 * Limits RadekBankovnihoDokladu rows to those whose Doklad Oid is among the keys returned by
 * DejKliceVybranychDatVolajicihoPrvku.
 */
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class RadkyBVAkce : PojmenovanaAkceVazby<RadekBankovnihoDokladu>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Doklad.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
