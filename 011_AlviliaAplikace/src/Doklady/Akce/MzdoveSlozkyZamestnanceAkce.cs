/*
 * Selects MzdovaSlozka records whose SkupinaDokladu belongs to one of the selected Zamestnanec
 * keys, matched through the two-step path SkupinaDokladu.Zamestnanec.Oid.
 */
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class MzdoveSlozkyZamestnanceAkce : PojmenovanaAkceVazby<MzdovaSlozka>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("SkupinaDokladu.Zamestnanec.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
