/*
 * Lists OdpocetZalohy rows whose PohybSaldaZalohy belongs to a PolozkaSalda of one of the selected
 * Doklad keys.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class AkceUplatneneOdpoctyZalohy : PojmenovanaAkceVazby<OdpocetZalohy>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("PohybSaldaZalohy.PolozkaSalda.Doklad.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
