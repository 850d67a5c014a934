/*
 * Builds a filter that shows the documents in which the selected machines appear. It gathers
 * document OIDs from six kinds of rows: received and issued invoice lines, cash document lines,
 * product movements, product requests and offers.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Alvilia.Aplikace
{
    public class DokladyStrojeAkce : PojmenovanaAkceVazby<Doklad>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            List<int> doklady = [];
            using (Session s = SupervisorCore.GetSession())
            {
                // At most 1000 machines are used, and the same cap is applied to the distinct
                // document OIDs.
                int[] stroje = DejOidVybranychDatVolajicihoPrvku().Take(1000).ToArray();
                doklady.AddRange(s.Query<RadekFakturyDosle>().Where(x => stroje.Contains(x.Stroj.Oid)).Select(x => x.Faktura.Oid));
                doklady.AddRange(s.Query<RadekFakturyVystavene>().Where(x => stroje.Contains(x.Stroj.Oid)).Select(x => x.Faktura.Oid));
                doklady.AddRange(s.Query<RadekPokladnihoDokladu>().Where(x => stroje.Contains(x.Stroj.Oid)).Select(x => x.Doklad.Oid));
                doklady.AddRange(s.Query<PohybProduktu>().Where(x => stroje.Contains(x.Stroj.Oid)).Select(x => x.Doklad.Oid));
                doklady.AddRange(s.Query<PozadavekNaProdukt>().Where(x => stroje.Contains(x.Stroj.Oid)).Select(x => x.Doklad.Oid));
                doklady.AddRange(s.Query<Nabidka>().Where(x => stroje.Contains(x.Stroj.Oid)).Select(x => x.Oid));
            }
            // When no document references the selected machines, the filter "0=1" matches nothing,
            // so the list comes up empty.
            if ((doklady).Any())
            {
                return new InOperator("Oid", doklady.Distinct().Take(1000).ToArray());
            }
            return CriteriaOperator.Parse("0=1");
        }
    }
}
