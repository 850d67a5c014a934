/*
 * Limits RadekNabidky rows to those whose Nabidka Oid is among the selected keys, expressed as a
 * single IN criterion.
 */
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class RadkyNabidekAkce : PojmenovanaAkceVazby<RadekNabidky>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Nabidka.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
