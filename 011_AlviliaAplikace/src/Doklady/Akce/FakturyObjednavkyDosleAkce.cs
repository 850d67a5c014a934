/*
 * Two link actions map selected keys to Faktura Oids. Both go through PozadavekNaProdukt rows that
 * have a DodanoRadek, then through SkupinaFakturyVystavene rows whose Podklad is the Doklad found
 * that way. Each builds an Oid In filter from arrays materialized inside a short-lived session.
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
    public class FakturyObjednavkyDosleAkce : PojmenovanaAkceVazby<Doklad>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            var list = new List<int>();
            var oids = DejKliceVybranychDatVolajicihoPrvku();
            using (var s = SupervisorCore.GetSession())
            {
                // Also adds the Oids of ZalohaVystavena rows whose Objednavka is selected, so they
                // appear beside the Faktura results.
                list.AddRange(s.Query<ZalohaVystavena>().Where(x => oids.Contains(x.Objednavka.Oid)).Select(x => x.Oid).ToArray());
                var dodaky = s.Query<PozadavekNaProdukt>().Where(x => x.DodanoRadek != null && oids.Contains(x.Doklad.Oid)).Select(x => x.DodanoRadek.Doklad.Oid).ToArray();
                list.AddRange(s.Query<SkupinaFakturyVystavene>().Where(x => dodaky.Contains(x.Podklad.Oid)).Select(x => x.Faktura.Oid).ToArray());
                return new InOperator("Oid", list);
            }
        }
    }
    /// <summary>
    /// Same chain typed to FakturaVystavena, without the ZalohaVystavena part. It also includes
    /// DodaciList rows that name a found Doklad as their PuvodniDL.
    /// </summary>
    public class FakturyObjednavkyDosleAkce2 : PojmenovanaAkceVazby<FakturaVystavena>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            var list = new List<int>();
            var oids = DejKliceVybranychDatVolajicihoPrvku();
            using (var s = SupervisorCore.GetSession())
            {
                var dodaky = s.Query<PozadavekNaProdukt>().Where(x=>x.DodanoRadek!=null && oids.Contains(x.Doklad.Oid)).Select(x => x.DodanoRadek.Doklad.Oid).ToArray();
                var vratky = s.Query<DodaciList>().Where(x => dodaky.Contains(x.PuvodniDL.Oid)).Select(x => x.Oid).ToArray();
                // Takes the Faktura of any SkupinaFakturyVystavene whose Podklad is either a found
                // Doklad or one of those DodaciList rows.
                list.AddRange(s.Query<SkupinaFakturyVystavene>().Where(x => dodaky.Contains(x.Podklad.Oid) || vratky.Contains(x.Podklad.Oid)).Select(x => x.Faktura.Oid).ToArray());
                return new InOperator("Oid", list);
            }
        }
    }
}
