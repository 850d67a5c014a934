/*
 * Narrows a related-records action to RadekZapujcky rows whose Zapujcka.Odberatel.Oid matches any
 * key the caller has selected.
 */
using DevExpress.Data.Filtering;
using static Alvilia.Aplikace.Akce;
using System.Collections.Generic;

namespace Alvilia.Aplikace.Adresar.Akce
{
    public class RadkyZapujckySubjektuAkce : PojmenovanaAkceVazby<RadekZapujcky>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            // Each selected key becomes one IN-list value.
            return new DevExpress.Data.Filtering.InOperator("Zapujcka.Odberatel.Oid", (System.Collections.IEnumerable)DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
