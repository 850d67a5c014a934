/*
 * Builds the filter for Aktivita records linked to the caller's selection. An Aktivita matches
 * when an entry in its Objekty points at a collected GUID. GUIDs come from the selected rows
 * themselves, from related Doklad rows and from linked ZalohaVystavena rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class AkceAktivityObjednavkyDosle : PojmenovanaAkceVazby<Aktivita>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            List<Guid> list = new List<Guid>();
            var auxList = base.DejGuidVybranychDatVolajicihoPrvku().ToArray();
            list.AddRange(auxList);
            var oids = DejKliceVybranychDatVolajicihoPrvku().ToArray();
            using (var session = SupervisorCore.GetSession())
            {
                // Only PozadavekNaProdukt rows of a selected Doklad that have a DodanoRadek
                // contribute, each giving the GUID of that row's Doklad.
                var better = session.Query<PozadavekNaProdukt>().Where(x => x.DodanoRadek != null && oids.Contains(x.Doklad.Oid)).Select(x => x.DodanoRadek.Doklad.GUID.GUID);
                list.AddRange(better.ToArray());
                var zalohy = session.Query<ZalohaVystavena>().Where(x => oids.Contains(x.Objednavka.Oid)).Select(x => x.GUID.GUID);
                list.AddRange(zalohy.ToArray());

                // The queries were materialized with ToArray, so the criteria holds plain GUIDs
                // after the session is disposed.
                return new ContainsOperator("Objekty", new InOperator("Objekt.GUID", list));
            }
        }
    }
}
