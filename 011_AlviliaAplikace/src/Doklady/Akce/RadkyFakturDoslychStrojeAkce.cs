/*
 * Limits RadekFakturyDosle rows to those whose Stroj Oid is one of the selected keys, so the keys
 * are matched against Stroj records.
 */
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class RadkyFakturDoslychStrojeAkce : PojmenovanaAkceVazby<RadekFakturyDosle>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Stroj.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
