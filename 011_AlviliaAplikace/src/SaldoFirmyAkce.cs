/*
 * Shows ledger items for the selected companies, matching each item's Subjekt.Firma.Oid against
 * the OIDs of the selected rows.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Collections.Generic;
using System.Text.Json;

namespace Alvilia.Aplikace
{
    public class SaldoFirmyAkce : PojmenovanaAkceVazby<PolozkaSaldokonta>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            IEnumerable<int> data = DejOidVybranychDatVolajicihoPrvku();
            return new InOperator("Subjekt.Firma.Oid", data);
        }
    }
}
