/*
 * Shows ledger items whose Subjekt.Oid is one of the OIDs of the rows selected in the calling
 * list.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Collections.Generic;
using System.Text.Json;

namespace Alvilia.Aplikace
{
    public class SaldoSubjektuAkce : PojmenovanaAkceVazby<PolozkaSaldokonta>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            IEnumerable<int> data = DejOidVybranychDatVolajicihoPrvku();
            return new InOperator("Subjekt.Oid", data);
        }
    }
}
