/*
 * Returns an Oid IN criterion over PohybSaldokonta that lists only DobropisRozpusteni movements on
 * saldo items reached from the selected keys. The items come from three sources built in order,
 * each needing the earlier arrays: ZalohaVystavena records of the selected orders, invoices found
 * through delivery documents, and PlatbaProdejky records of those documents not tied to a
 * PokladniDoklad. All queries run to arrays inside one session before it is disposed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class SaldoObjednavkyDosleAkce : PojmenovanaAkceVazby<PohybSaldokonta>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            var vysledek = new List<int>();

            using (var session = SupervisorCore.GetSession())
            {
                var oids = DejKliceVybranychDatVolajicihoPrvku();
                
                var zalohy = session.Query<ZalohaVystavena>()
                    .Where(x => DejKliceVybranychDatVolajicihoPrvku().Contains(x.Objednavka.Oid))
                    .Select(x => x.PolozkaSalda.Oid)
                    .ToArray();

                vysledek.AddRange(session.Query<PohybSaldokonta>()
                    .Where(x => zalohy.Contains(x.PolozkaSalda.Oid) && x.Druh == DruhPohybuSaldaOperativniEnum.DobropisRozpusteni)
                    .Select(x => x.Oid).ToArray());

                // The delivery documents are the Doklad of each DodanoRadek on the selected
                // documents' PozadavekNaProdukt rows; both faktury and platbyDL depend on this
                // array.
                var dodaky = session.Query<PozadavekNaProdukt>()
                    .Where(x => x.DodanoRadek != null &&
                                oids.Contains(x.Doklad.Oid))
                    .Select(x => x.DodanoRadek.Doklad.Oid)
                    .ToArray();

                // Example: with dodaky {8}, a group whose Podklad is 8 puts its Faktura's
                // PolozkaSalda Oid into faktury.
                var faktury = session.Query<SkupinaFakturyVystavene>()
                    .Where(x => dodaky.Contains(x.Podklad.Oid))
                    .Select(x => x.Faktura.PohybSaldokonta.PolozkaSalda.Oid)
                    .ToArray();

                vysledek.AddRange(session.Query<PohybSaldokonta>()
                    .Where(x => faktury.Contains(x.PolozkaSalda.Oid) && x.Druh == DruhPohybuSaldaOperativniEnum.DobropisRozpusteni)
                    .Select(x => x.Oid).ToArray());

                var platbyDL = session.Query<PlatbaProdejky>()
                    .Where(x => dodaky.Contains(x.Doklad.Oid) && x.PokladniDoklad == null)
                    .Select(x => x.PohybSalda.PolozkaSalda.Oid)
                    .ToArray();

                vysledek.AddRange(session.Query<PohybSaldokonta>()
                    .Where(x => platbyDL.Contains(x.PolozkaSalda.Oid) && x.Druh == DruhPohybuSaldaOperativniEnum.DobropisRozpusteni)
                    .Select(x => x.Oid).ToArray());

                return new InOperator("Oid",vysledek);
            }
        }
    }
}
