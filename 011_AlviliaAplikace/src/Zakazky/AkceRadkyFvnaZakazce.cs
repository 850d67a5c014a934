/*
 * Linked action that lists issued-invoice lines whose Zakazka is among the keys selected in the
 * calling control, using an IN filter.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace.Zakazky
{
    [AXProxy]
    public class AkceRadkyFVnaZakazce : PojmenovanaAkceVazby<RadekFakturyVystavene>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Zakazka.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
