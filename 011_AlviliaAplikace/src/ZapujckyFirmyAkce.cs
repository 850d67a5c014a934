/*
 * Shows loans whose customer belongs to one of the selected companies, matching
 * Odberatel.Firma.Oid against the selected keys.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Collections.Generic;
using System.Text.Json;

namespace Alvilia.Aplikace
{
    public class ZapujckyFirmyAkce : PojmenovanaAkceVazby<Zapujcka>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            IEnumerable<object> data = DejKliceVybranychDatVolajicihoPrvku();
            return new InOperator("Odberatel.Firma.Oid", data);
        }
    }
}
