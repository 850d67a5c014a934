/*
 * Shows the assets held by the persons behind the selected employees: it maps employee OIDs to
 * person OIDs and filters on NaOsobe.Oid.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Alvilia.Aplikace
{
    public class MajetekNaOsobeAkce : PojmenovanaAkceVazby<Majetek>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            IEnumerable<int> zamestnanci = DejOidVybranychDatVolajicihoPrvku();
            
            int[] osoby = Creator.Form.DataSpace.Query<Zamestnanec>().Where(x => zamestnanci.Contains(x.Oid)).Select(x => x.Osoba.Oid).ToArray();
            return new InOperator("NaOsobe.Oid", osoby);
        }
    }
}
