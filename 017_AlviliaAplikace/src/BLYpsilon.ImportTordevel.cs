/*
 * Imports products from a Tordevel XML feed in batches pulled from readBatch until it returns an
 * empty array. With onlyplatnost set, it only gathers product IDs and then updates product
 * validity. Otherwise it first loads shared lookup data from one data space: prices, countries,
 * current price lists, and, when complete, images, category links and imported categories. It then
 * passes each batch with that data to TordevelImports.TypicalProcess. Every ID seen in the feed
 * feeds the final validity update, and the result is false when any product was skipped or an
 * exception was caught.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Torravio.Framework;
using Torravio.Shared;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public static partial class BLYpsilon
    {
        ///<summary>Importuje produkty z e-shopu Tordevel XML</summary>
        public static async Task<bool> ImportTordevel(bool onlyplatnost, Func<Task<XElement[]>> readBatch, int? totalCount, bool complete, bool onlysomeproducts)
        {
            try
            {
                // An ordinal set of feed product IDs, so duplicates across batches collapse.
                // OfType<string> below drops items for which GetTordevelProductId returns null.
                HashSet<string> materialovaCislaProduktu = new HashSet<string>(StringComparer.Ordinal);
                if (onlyplatnost)
                {
                    int processed = 0;
                    while (true)
                    {
                        XElement[] batch = await readBatch();
                        if (batch.Length == 0)
                            break;

                        foreach (string id in batch.Select(GetTordevelProductId).OfType<string>())
                            materialovaCislaProduktu.Add(id);

                        processed += batch.Length;
                        SupervisorCore.ShowWaitWindow($"načítám platnost produktů z XML ({processed}) ...");
                    }

                    // Validity is updated in a fresh data space only after the whole feed has been
                    // read, so the ID set is complete.
                    using (DatovyProstor prostor = VytvorDatovyProstorImportuTordevel())
                    {
                        AktualizujPlatnostProduktuTordevel(prostor, materialovaCislaProduktu, complete, onlysomeproducts);
                    }

                    return true;
                }

                ILookup<int, string>? kategoriedict = null;
                ILookup<int, string>? obrazkydict = null;
                int[] kategorieOids = Array.Empty<int>();
                int? materialovaSkupinaOid;
                Dictionary<int, decimal> ceny;
                Dictionary<int, decimal> cenyreg;
                int? zemePolskoOid;
                int? zemeSlovenskoOid;
                int? cenikNaObdobiEOid;
                int? cenikNaObdobiFOid;

                using (DatovyProstor prostor = VytvorDatovyProstorImportuTordevel())
                {
                    // Takes the first material group found. It is unwrapped with .Value only when
                    // a batch is processed.
                    materialovaSkupinaOid = prostor.Query<MaterialovaSkupina>().Select(x => (int?)x.Oid).FirstOrDefault();
                    if (complete)
                    {
                        var souborObjektuSimples = prostor.Query<SouborVeSlozce>().Select(x => new { guid = x.Slozka.Nadslozka.Objekt.GUID, url = x.Soubor.UrlAktualniVerze }).ToArray();

                        // ToDictionary throws if two products share a GUID. Images are files in
                        // folders whose parent folder belongs to a product, grouped by that
                        // product's Oid.
                        Dictionary<Guid, int> guids = prostor.Query<Produkt>().Select(x => new { x.Oid, x.GUID.GUID }).ToDictionary(x => x.GUID, x => x.Oid);
                        //obrázky
                        obrazkydict = souborObjektuSimples.Where(x => guids.ContainsKey(x.guid)).ToLookup(x => guids[x.guid], x => x.url);
                        //kategorie
                        kategoriedict = prostor.Query<VazbaProduktKategorie>().Select(x => new { x.Produkt.Oid, x.Kategorie.Kod }).ToArray().ToLookup(x => x.Oid, x => x.Kod);
                    }

                    //cena
                    ceny = prostor.Query<CenaProduktu>().Where(x => x.Cenik == "E").Select(x => new { x.Produkt.Oid, x.Cena }).ToArray().GroupBy(x => x.Oid).ToDictionary(x => x.Key, x => x.Max(y => y.Cena));
                    // As with ceny for price list E, this keeps the highest price per product for
                    // price list F after grouping in memory. A product with F prices 100 and 120
                    // maps to 120.
                    cenyreg = prostor.Query<CenaProduktu>().Where(x => x.Cenik == "F").Select(x => new { x.Produkt.Oid, x.Cena }).ToArray().GroupBy(x => x.Oid).ToDictionary(x => x.Key, x => x.Max(y => y.Cena));

                    zemePolskoOid = prostor.Query<Zeme>().Where(x => x.Kod == "PL").Select(x => (int?)x.Oid).FirstOrDefault();
                    zemeSlovenskoOid = prostor.Query<Zeme>().Where(x => x.Kod == "SK").Select(x => (int?)x.Oid).FirstOrDefault();

                    if (complete)
                    {
                        SupervisorCore.ShowWaitWindow("Aktualizuji kategorie produktu");
                        List<KategorieProduktu> kategorieProduktu = await ImportZEshopTordevelKategorie(prostor);
                        // The category import reports failure through prostor.Exception.
                        // Rethrowing it sends it to the outer catch, which logs it and returns
                        // false.
                        if (prostor.Exception is { } exception)
                            throw exception;

                        kategorieOids = kategorieProduktu.Select(x => x.Oid).ToArray();
                    }

                    //platnost ceníků
                    DateTime nyni = DateTime.Now;
                    // Only the end date is compared by day. A list with PlatnyDo at today's
                    // midnight still matches at 15:00 today, because nyni.Date equals that
                    // midnight.
                    cenikNaObdobiEOid = prostor.Query<CenikNaObdobi>().Where(x => x.PlatnyOd <= nyni && nyni.Date <= x.PlatnyDo && x.Cenik.Kod == "E").Select(x => (int?)x.Oid).FirstOrDefault();
                    cenikNaObdobiFOid = prostor.Query<CenikNaObdobi>().Where(x => x.PlatnyOd <= nyni && nyni.Date <= x.PlatnyDo && x.Cenik.Kod == "F").Select(x => (int?)x.Oid).FirstOrDefault();
                }

                // The null-forgiving unwraps run at every call, not here. A missing current price
                // list or material group therefore throws InvalidOperationException when a batch
                // is processed.
                Task TypicalProcess(XElement[] batch) => TordevelImports.TypicalProcess(batch, complete, obrazkydict, kategoriedict, ceny, cenyreg, zemePolskoOid, zemeSlovenskoOid, kategorieOids, cenikNaObdobiEOid!.Value, cenikNaObdobiFOid!.Value, materialovaSkupinaOid!.Value);

                //při prváním načtení mohou data trvat déle
                SupervisorCore.ShowWaitWindow("načítám první dávku produktů z XML ...");

                int velikostDavky = 0;
                int numberOfBatches = 0;
                int skippedItems = 0;
                while (true)
                {
                    XElement[] batch = await readBatch();
                    if (batch.Length == 0)
                        break;

                    ++numberOfBatches;

                    // IDs are recorded before importing, so products that fail and are skipped
                    // still count as present in the feed for the validity update.
                    foreach (string id in batch.Select(GetTordevelProductId).OfType<string>())
                        materialovaCislaProduktu.Add(id);

                    velikostDavky += batch.Length;
                    // With totalCount 500 after two batches of 60, the text reads 120/500; without
                    // a total it reads 120.
                    string progress = totalCount is { } total ? $"{velikostDavky}/{total}" : velikostDavky.ToString();
                    SupervisorCore.ShowWaitWindow($"importuji dávku produktů {progress} ...");

                    // The callback gets each failing product element and its exception and logs
                    // the skip with the product ID. The call returns how many products of the
                    // batch were skipped.
                    int skipped = await ImportujTordevelDavkuSObsluhouChyb(batch, TypicalProcess, (produkt, exception) =>
                    {
                        string id = GetTordevelProductId(produkt) ?? "<bez ID>";
                        SupervisorCore.LogException(
                            new InvalidOperationException($"Import produktu Tordevel s ID '{id}' byl přeskočen.", exception),
                            LogSeverityEnum.Error);
                    });
                    skippedItems += skipped;
                    SupervisorCore.LogEvent("import katalogu", $"Proběhl import {batch.Length} položek z e-shopu ({numberOfBatches}. dávka), přeskočeno s chybou: {skipped}.");
                }

                using (DatovyProstor prostor = VytvorDatovyProstorImportuTordevel())
                {
                    AktualizujPlatnostProduktuTordevel(prostor, materialovaCislaProduktu, complete, onlysomeproducts);
                }

                // Validity has already been updated even when items were skipped. The false result
                // only signals a partial import.
                if (skippedItems > 0)
                {
                    SupervisorCore.LogEvent("import katalogu", $"Import katalogu Tordevel dokončen s chybami. Přeskočeno produktů: {skippedItems}.");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including one rethrown from the category import, is logged, and
                // the method falls through to return false.
                SupervisorCore.LogException(ex, LogSeverityEnum.Error);
            }
            return false;
        }
    }
}
