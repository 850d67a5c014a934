/*
 * Shows orders whose Odberatel.Oid is one of the OIDs of the rows selected in the calling list.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Collections.Generic;
using System.Text.Json;

namespace Alvilia.Aplikace
{
    public class ZakazkySubjektuAkce : PojmenovanaAkceVazby<Zakazka>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            IEnumerable<int> data = DejOidVybranychDatVolajicihoPrvku();
            return new InOperator("Odberatel.Oid", data);
        }
    }
}
