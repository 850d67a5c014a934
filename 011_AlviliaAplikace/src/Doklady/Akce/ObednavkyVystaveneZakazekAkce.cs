/*
 * Lists ObjednavkaVystavena records whose Zakazka is among the selected rows, comparing the
 * selection keys with Zakazka.Oid.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class ObednavkyVystaveneZakazekAkce : PojmenovanaAkceVazby<ObjednavkaVystavena>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Zakazka.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
