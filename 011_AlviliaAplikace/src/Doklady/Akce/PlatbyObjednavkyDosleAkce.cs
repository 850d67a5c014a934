/*
 * Gathers the Oids of PokladniDoklad and BankovniDoklad records whose rows settle saldo items
 * reached from the selected keys, plus PokladniDoklad records linked directly from PlatbaProdejky,
 * and returns them as one Oid IN criterion over Doklad. The items come from three sources:
 * ZalohaVystavena records of the selected orders, invoices of their delivery documents, and
 * PlatbaProdejky records of those documents. Each query becomes an array inside one session, so
 * the next query can use it in Contains.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class PlatbyObjednavkyDosleAkce : PojmenovanaAkceVazby<Doklad>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            var vysledek = new List<int>();

            var oids = DejKliceVybranychDatVolajicihoPrvku();
            
            using (var session = SupervisorCore.GetSession())
            {
                var zalohy = session.Query<ZalohaVystavena>()
                    .Where(x => DejKliceVybranychDatVolajicihoPrvku().Contains(x.Objednavka.Oid))
                    .Select(x => x.PolozkaSalda.Oid).ToArray();

                // A cash or bank document qualifies when any of its rows has a PohybSaldokonta on
                // one of these items; the bank query below repeats the same test.
                vysledek.AddRange(session.Query<PokladniDoklad>()
                    .Where(x => x.Radky.Any(y => zalohy.Contains(y.PohybSaldokonta.PolozkaSalda.Oid)))
                    .Select(x => x.Oid).ToArray());


                vysledek.AddRange(session.Query<BankovniDoklad>()
                    .Where(x => x.Radky.Any(y => zalohy.Contains(y.PohybSaldokonta.PolozkaSalda.Oid)))
                    .Select(x => x.Oid).ToArray());


                // The delivery documents are the Doklad of each DodanoRadek on PozadavekNaProdukt
                // rows of the selected documents; rows without a DodanoRadek are skipped.
                var dodaky = session.Query<PozadavekNaProdukt>()
                    .Where(x => x.DodanoRadek != null &&
                                oids.Contains(x.Doklad.Oid))
                    .Select(x => x.DodanoRadek.Doklad.Oid)
                    .ToArray();

                var faktury = session.Query<SkupinaFakturyVystavene>()
                    .Where(x => dodaky.Contains(x.Podklad.Oid))
                    .Select(x => x.Faktura.PohybSaldokonta.PolozkaSalda.Oid)
                    .ToArray();


                vysledek.AddRange(session.Query<PokladniDoklad>()
                    .Where(x => x.Radky.Any(y => faktury.Contains(y.PohybSaldokonta.PolozkaSalda.Oid)))
                    .Select(x => x.Oid).ToArray());

                vysledek.AddRange(session.Query<BankovniDoklad>()
                    .Where(x => x.Radky.Any(y => faktury.Contains(y.PohybSaldokonta.PolozkaSalda.Oid)))
                    .Select(x => x.Oid).ToArray());

                // Payments on these documents that are not yet tied to a PokladniDoklad are found
                // through their saldo items. Payments that are already tied add that
                // PokladniDoklad directly below.
                var platbyDL = session.Query<PlatbaProdejky>()
                    .Where(x => dodaky.Contains(x.Doklad.Oid) && x.PokladniDoklad == null)
                    .Select(x => x.PohybSalda.PolozkaSalda.Oid)
                    .ToArray();

                vysledek.AddRange(session.Query<PokladniDoklad>()
                    .Where(x => x.Radky.Any(y => platbyDL.Contains(y.PohybSaldokonta.PolozkaSalda.Oid)))
                    .Select(x => x.Oid).ToArray());


                vysledek.AddRange(session.Query<PlatbaProdejky>()
                    .Where(x => dodaky.Contains(x.Doklad.Oid) && x.PokladniDoklad != null)
                    .Select(x => x.PokladniDoklad.Oid).ToArray());

                return new InOperator("Oid",vysledek);
            }
        }
    }
}
