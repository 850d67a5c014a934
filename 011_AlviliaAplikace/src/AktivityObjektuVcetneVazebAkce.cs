/*
 * Builds the filter for activities linked to the calling element's selected records. It follows
 * some document types through the session to related documents: complaints to their issued
 * invoices, invoices and delivery notes to the documents of their product-movement requests, and
 * advance invoices to their orders. It then matches the collected GUIDs inside each activity's
 * Objekty collection. When nothing is selected or no GUID is collected, it falls back to a direct
 * Objekt.GUID match.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Filtruje aktivity objektů ke klíčům vybraných dat a najde je ve vazbách na data.
    /// Pokud je prvek jako reklamace, pak na aktivity na prodejní doklad.
    /// Pokud je prvek jako faktura, pak na aktivity na doklady požadavků z dodacích listů faktury.
    /// </summary>
    [AXProxy]
    public class AktivityObjektuVcetneVazebAkce : PojmenovanaAkceVazby<Aktivita>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            using (Session session = SupervisorCore.GetSession())
            {
                // Starts with the selected records' own GUIDs, so linked documents are added to
                // them rather than replacing them.
                List<Guid> guidy = DejGuidVybranychDatVolajicihoPrvku().ToList();
                IEnumerable<IAXDataDescription> data = DejVybranaDataVolajicihoPrvku();
                if (data.Any())
                {
                    // Only Int32 keys survive OfType; the anonymous wrapper is reassigned below
                    // when complaints are resolved to invoices.
                    var cl = new { oids = data.Select(x => x.Key).OfType<Int32>().ToArray() };
                    if (data.Any(x => x.DataType == typeof(Reklamace)))
                    {
                        // All selected keys are used, not only those of complaints. Data is
                        // replaced by the sales documents that are FakturaVystavena, so other
                        // selected types drop out of the later checks. For example, complaint 7
                        // whose document is invoice 12 becomes invoice 12.
                        data = session.Query<Reklamace>().Where(x => cl.oids.Contains(x.Oid) && x.ProdejniDoklad is FakturaVystavena).Select(x => x.ProdejniDoklad.Oid).ToArray().Select(x => new UrceniDat<FakturaVystavena>(x));
                        if (data.Any())
                        {
                            // If no invoice was found, data stays empty, so none of the later type
                            // checks match.
                            cl = new { oids = data.Select(x => x.Key).OfType<Int32>().ToArray() };
                        }
                    }
                    if (data.Any(x => x.DataType == typeof(FakturaVystavena)))
                    {
                        // ToArray runs the query before the session is disposed. Distinct removes
                        // repeats only within this query, so guidy may still hold duplicates
                        // across branches.
                        guidy.AddRange(session.Query<DodaciList>().Where(x => cl.oids.Contains(x.Faktura.Oid)).SelectMany(x => x.PohybyProduktu).Select(x => x.Pozadavek.Doklad.GUID.GUID).ToArray().Distinct());
                    }
                    if (data.Any(x => x.DataType == typeof(DodaciList)))
                    {
                        guidy.AddRange(session.Query<DodaciList>().Where(x => cl.oids.Contains(x.Oid)).SelectMany(x => x.PohybyProduktu).Select(x => x.Pozadavek.Doklad.GUID.GUID).ToArray().Distinct());
                    }
                    if (data.Any(x => x.DataType == typeof(ZalohaVystavena)))
                    {
                        guidy.AddRange(session.Query<ZalohaVystavena>().Where(x => cl.oids.Contains(x.Oid)).Select(x => x.Objednavka.GUID.GUID).ToArray().Distinct());
                    }
                    if (guidy.Any())
                    {
                        // Matches a GUID on any item of the Objekty collection, unlike the
                        // fallback below.
                        return new ContainsOperator("Objekty", new InOperator("Objekt.GUID", guidy));
                    }
                }
            }
            return new InOperator("Objekt.GUID", DejGuidVybranychDatVolajicihoPrvku());
        }
    }
}
