/*
 * Limits SkupinaMzdovehoDokladu records to those whose Zamestnanec Oid is among the selected keys,
 * as a single IN criterion with no other condition.
 */
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class SkupinyMzdyZamestnanceAkce : PojmenovanaAkceVazby<SkupinaMzdovehoDokladu>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Zamestnanec.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
