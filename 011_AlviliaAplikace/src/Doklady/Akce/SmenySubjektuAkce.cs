/*
 * Selects PracovniSmena records whose Subjekt's Zamestnanec Oid is among the selected keys,
 * following the path Subjekt.Zamestnanec.Oid in one IN criterion.
 */
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class SmenySubjektuAkce : PojmenovanaAkceVazby<PracovniSmena>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            var klice = DejKliceVybranychDatVolajicihoPrvku();

            return new InOperator("Subjekt.Zamestnanec.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
