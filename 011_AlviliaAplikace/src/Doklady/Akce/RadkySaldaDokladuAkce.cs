/*
 * Selects PohybSaldokonta rows whose PolozkaSalda belongs to a Doklad among the selected keys,
 * following PolozkaSalda.Doklad.Oid, with no filter on Druh.
 */
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class RadkySaldaDokladuAkce : PojmenovanaAkceVazby<PohybSaldokonta>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("PolozkaSalda.Doklad.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
