/*
 * Narrows a related-records action to KontakBase rows whose Vazba.Podsubjekt.Oid matches any key
 * of the caller's selected rows.
 */
using DevExpress.Data.Filtering;
using Alvilia.Aplikace;
using static Alvilia.Aplikace.Akce;
using System.Collections.Generic;

namespace Alvilia.Aplikace.Adresar.Akce
{
    public class KontaktySubjektu : PojmenovanaAkceVazby<KontakBase>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            // Each selected key becomes one value of the IN list.
            return new DevExpress.Data.Filtering.InOperator("Vazba.Podsubjekt.Oid", (System.Collections.IEnumerable)DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
