/*
 * Filters assets by the persons linked to the selected employees. Employee OIDs are turned into
 * person OIDs, which are matched against NaOsobe.Oid.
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
    public class MajetekNaZamestnanciAkce : PojmenovanaAkceVazby<Majetek>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            IEnumerable<int> zamestnanci = DejOidVybranychDatVolajicihoPrvku();
            int[] osoby = Creator.Form.DataSpace.Query<Zamestnanec>().Where(x => zamestnanci.Contains(x.Oid)).Select(x => x.Osoba.Oid).ToArray();
            return new InOperator("NaOsobe.Oid", osoby);
        }
    }
}
