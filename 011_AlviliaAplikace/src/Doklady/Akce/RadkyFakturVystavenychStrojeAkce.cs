/*
 * Limits RadekFakturyVystavene rows to those whose Stroj Oid is among the selected keys, matching
 * through each row's Stroj reference.
 */
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class RadkyFakturVystavenychStrojeAkce : PojmenovanaAkceVazby<RadekFakturyVystavene>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Stroj.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
