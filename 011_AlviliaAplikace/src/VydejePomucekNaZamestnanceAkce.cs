/*
 * Shows consumption movements issued to the selected employees. Their keys are turned into the
 * OIDs of their persons, and movements are then matched on Subjekt.Oid and DP.JeSpotreba.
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
    public class VydejePomucekNaZamestnanceAkce : PojmenovanaAkceVazby<PohybProduktu>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            // The keys are materialised into an array, so the query checks them against a fixed
            // list.
            IEnumerable<object> vybrane = DejKliceVybranychDatVolajicihoPrvku().ToArray();

            // Employees with no Osoba are excluded, so they add no OID to the filter.
            int[] oids = base.Creator.Form.DataSpace.Session.Query<Zamestnanec>()
                .Where(x => vybrane.Contains(x.Oid) && x.Osoba != null)
                .Select(x => x.Osoba.Oid)
                .ToArray();
            CriteriaOperator subjekty = new InOperator("Subjekt.Oid", oids);
            return subjekty & CriteriaOperator.Parse("DP.JeSpotreba");
        }
    }
}
