/*
 * Builds a Doklad filter from the selected Zakazka Oids. In its own session it collects the Oids
 * of documents linked to those orders through received and issued invoice lines, cash-document
 * lines, product movements, product requests and offers. It then returns an IN filter on Doklad
 * Oid.
 */
using DevExpress.Data.Filtering;
using static Torravio.Framework.SupervisorCore;
using DevExpress.Xpo;
using System.Linq;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    public class DokladyZakazkyAkce : PojmenovanaAkceVazby<Doklad>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            List<int> doklady = new List<int>();

            using (Session session = GetSession())
            {
                // Only the first 1000 selected order Oids are used, and any further selections are
                // dropped.
                var zoids = DejOidVybranychDatVolajicihoPrvku().Take(1000).ToArray();

                doklady.AddRange((from x in session.Query<RadekFakturyDosle>()
                                  where zoids.Contains(x.Zakazka.Oid)
                                  select x.Faktura.Oid).AsEnumerable());
                doklady.AddRange((from x in session.Query<RadekFakturyVystavene>()
                                  where zoids.Contains(x.Zakazka.Oid)
                                  select x.Faktura.Oid).AsEnumerable());
                doklady.AddRange((from x in session.Query<RadekPokladnihoDokladu>()
                                  where zoids.Contains(x.Zakazka.Oid)
                                  select x.Doklad.Oid).AsEnumerable());
                doklady.AddRange((from x in session.Query<PohybProduktu>()
                                  where zoids.Contains(x.Zakazka.Oid)
                                  select x.Doklad.Oid).AsEnumerable());
                doklady.AddRange((from x in session.Query<PozadavekNaProdukt>()
                                  where zoids.Contains(x.Zakazka.Oid)
                                  select x.Doklad.Oid).AsEnumerable());
                doklady.AddRange((from x in session.Query<Nabidka>()
                                 where zoids.Contains(x.Zakazka.Oid)
                                 select x.Oid).AsEnumerable());
            }

            // Distinct removes repeats, such as a document with several lines on the same order,
            // and the list is capped at 1000 Oids. When nothing is found, "0=1" matches no row.
            if (doklady.Any())
                return new InOperator("Oid", doklady.Distinct().Take(1000).ToArray());
            else
                return CriteriaOperator.Parse("0=1");
        }
    }
}
