/*
 * Lists DodaciList records whose Zakazka is among the selected rows, matching the selection keys
 * against Zakazka.Oid.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class DodacilistyZakazekAkce : PojmenovanaAkceVazby<DodaciList>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Zakazka.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
