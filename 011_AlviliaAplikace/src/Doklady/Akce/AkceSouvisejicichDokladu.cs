/*
 * Gathers the Oids of Doklad records related to the caller's selection through saldokonto links.
 * For a FakturaVystavena selection it also follows SkupinaFakturyVystavene, PohybProduktu and
 * PozadavekNaProdukt links. The PolozkaSaldokonta rows of the selected records lead to
 * PohybSaldokonta rows. Their objects are resolved to a Doklad Oid, either directly or through a
 * row's parent Doklad. The collected Oids become an In filter on Doklad.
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
    public class AkceSouvisejicichDokladu : PojmenovanaAkceVazby<Doklad>
    {
        /// <summary>
        /// Maps PolozkaSaldokonta Oids to Doklad Oids. Movements are grouped by their object's
        /// DataInfo Oid, each group's type is resolved once, and its GUIDs are looked up in one
        /// query per group.
        /// </summary>
        private IEnumerable<int> dejobjektysalda(int[] salda,Session s)
        {
            var query = s.Query<PohybSaldokonta>().Where(x => salda.Contains(x.PolozkaSalda.Oid)).Select(x => new { GUID = x.Objekt.GUID, Oid = x.Objekt.DataInfo.Oid }).ToArray();
            List<int> res = new List<int>();
            foreach (var qu in query.GroupBy(x => x.Oid))
            {
                var typ = SupervisorKlasikCore.DejTypDat(qu.Key);
                Guid[] guids = qu.Select(x => x.GUID).ToArray();
                // Any Doklad subtype is matched on its own GUID and contributes its own Oid.
                if (typeof(Doklad).IsAssignableFrom(typ))
                {
                    res.AddRange(s.Query<Doklad>().Where(x => guids.Contains(x.GUID.GUID)).Select(x => x.Oid));
                }
                else
                {
                    // These row types contribute the Oid of their parent Doklad; any other
                    // non-Doklad type adds nothing.
                    switch (typ.Name)
                    {                        
                        case nameof(RadekBankovnihoDokladu):
                            res.AddRange(s.Query<RadekBankovnihoDokladu>().Where(x => guids.Contains(x.GUID.GUID)).Select(x => x.Doklad.Oid));
                            break;
                        case nameof(RadekPokladnihoDokladu):
                            res.AddRange(s.Query<RadekPokladnihoDokladu>().Where(x => guids.Contains(x.GUID.GUID)).Select(x => x.Doklad.Oid));
                            break;
                        case nameof(RadekZapoctu):
                            res.AddRange(s.Query<RadekZapoctu>().Where(x => guids.Contains(x.GUID.GUID)).Select(x => x.Doklad.Oid));
                            break;
                    }
                }
            }
            return res;
        }
        public override CriteriaOperator DejFiltrVazby()
        {
            var t = DejVybranaDataVolajicihoPrvku().FirstOrDefault()?.DataType;
            // When nothing is selected, the filter is the always-false 0=1 and matches no row.
            if (t == null) return CriteriaOperator.Parse("0=1");
            using (var session = SupervisorCore.GetSession())
            {
                var klice = DejOidVybranychDatVolajicihoPrvku();

                List<int> oids = new List<int>();

                // When the selected records have no PolozkaSaldokonta, oids stays empty and the
                // saldo lookup is skipped.
                var salda = session.Query<PolozkaSaldokonta>().Where(x => klice.Contains(x.Doklad.Oid)).Select(x => x.Oid).ToArray();
                if (salda.Length != 0)
                {
                    oids.AddRange(dejobjektysalda(salda, session));
                }

                // The type is taken from the first selected row only, and only FakturaVystavena
                // extends the chain past the saldo results.
                if (t == typeof(FakturaVystavena))
                {
                    // The lookup uses the Oids collected from the saldo, not the selected keys,
                    // and keeps only groups with a DL set. Each later step runs only if the
                    // previous one found something.
                    var dloids = session.Query<SkupinaFakturyVystavene>().Where(x => oids.Contains(x.Faktura.Oid) && x.DL != null).Select(x => x.DL.Oid).ToArray();
                    if (dloids.Any())
                    {
                        oids.AddRange(dloids);
                        // A PohybProduktu of those DL documents contributes the Doklad of its
                        // Pozadavek; a movement without a Pozadavek contributes nothing.
                        var odoids = session.Query<PohybProduktu>().Where(x => dloids.Contains(x.Doklad.Oid) && x.Pozadavek != null).Select(x => x.Pozadavek.Doklad.Oid).ToArray();
                        if (odoids.Any())
                        {
                            oids.AddRange(odoids);
                            // A request with a RadekNabidky adds the Oid of that row's Nabidka.
                            var vysledky = session.Query<PozadavekNaProdukt>().Where(x => odoids.Contains(x.Doklad.Oid) && x.RadekNabidky != null).Select(x => x.RadekNabidky.Nabidka.Oid).ToArray();
                            if (vysledky.Any())
                            {
                                oids.AddRange(vysledky);
                            }
                        }
                    }
                }

                // Repeated Oids in the list do not change which rows the In check matches.
                return
                    new InOperator("Oid", oids);
            }
        }
    }
}
