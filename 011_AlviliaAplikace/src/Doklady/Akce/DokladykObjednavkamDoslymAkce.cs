/*
 * Collects Doklad Oids linked to the selected keys along two paths and returns them as one Oid IN
 * criterion. The paths are ZalohaVystavena records whose Objednavka is selected, and invoices
 * reached through delivery documents. Each query runs to an array with ToArray while the session
 * is still open.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace.Doklady.Akce
{
    public class DokladykObjednavkamDoslymAkce : PojmenovanaAkceVazby<Doklad>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            var oids = DejKliceVybranychDatVolajicihoPrvku();

            var vysledek = new List<int>();

            using (var session = SupervisorCore.GetSession())
            {


                vysledek.AddRange(session.Query<ZalohaVystavena>()
                    .Where(x => oids.Contains(x.Objednavka.Oid))
                    .Select(x => x.Oid).ToArray());

                // Example: selected key 5; a PozadavekNaProdukt on doklad 5 delivered on doklad 8
                // gives dodaky {8}; a group with Podklad 8 and Faktura 30 then adds 30.
                var dodaky = session.Query<PozadavekNaProdukt>()
                    .Where(x => x.DodanoRadek != null &&
                                oids.Contains(x.Doklad.Oid))
                    .Select(x => x.DodanoRadek.Doklad.Oid)
                    .ToArray();

                vysledek.AddRange(session.Query<SkupinaFakturyVystavene>()
                    .Where(x => dodaky.Contains(x.Podklad.Oid))
                    .Select(x => x.Faktura.Oid).ToArray());

                return new InOperator("Oid",vysledek);
            }
        }
    }
}
