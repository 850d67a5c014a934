/*
 * Selects PohybSaldokonta rows whose PolozkaSalda.Doklad is among the selected keys and leaves out
 * movements whose Druh equals Dodáno; Not() negates that equality before it is ANDed with the key
 * test.
 */
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class RadkyUhradySaldaDokladuAkce : PojmenovanaAkceVazby<PohybSaldokonta>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return  new InOperator("PolozkaSalda.Doklad.Oid", DejKliceVybranychDatVolajicihoPrvku())
                & new BinaryOperator("Druh", DruhPohybuSaldaOperativniEnum.Dodáno).Not();
        }
    }
}
