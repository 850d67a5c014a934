/*
 * Imports the Tordevel e-shop catalogue from its XML stock feed into products. The public entry
 * points forward the call through API when connected and otherwise run locally. Locally, the feed
 * is downloaded and read by a local batch reader, and ImportTordevel pulls batches from it until
 * one comes back empty. Each batch goes to ImportujTordevelDavkuSObsluhouChyb, which runs
 * TordevelImports.TypicalProcess on the whole batch and, if that fails, on one product at a time.
 * TypicalProcess writes the batch to products in its own data space, using the lookups and Oids
 * that ImportTordevel prepared beforehand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Torravio.Framework;
using Alvilia.Komunikace;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public static partial class BLYpsilon
    {
        /// <summary>
        /// Exportuje katalog (stavy produktů) na e-shop Tordevel; přes API, je-li klient připojen.
        /// </summary>
        [Api]
        public static async Task ExportKataloguAsync()
        {
            if (API.IsConnected)
                await API.GETAsync("ExportKataloguAsync");
            else
                await ExportKatalogu();
        }

        /// <summary>
        /// Importuje celý katalog z e-shopu Tordevel (s obrázky a kategoriemi); přes API, je-li klient připojen.
        /// </summary>
        [Api]
        public static async Task ImportZEshopTordevelKatalogAsync()
        {
            // Running locally imports everything (complete, no product filter), so categories and
            // images are processed and products missing from the feed have their validity updated.
            if (API.IsConnected)
                await API.GETAsync("ImportZEshopTordevelKatalogAsync");
            else
                await ImportZEshopTordevelKatalog(true, null);
        }

        /// <summary>
        /// Importuje katalog z XML feedu e-shopu Tordevel (agenda stock). Se seznamem produktů jen tyto produkty
        /// (podle jejich IDpolozkyEshop) a bez zneplatnění produktů, které ve feedu chybí.
        /// </summary>
        public static async Task<bool> ImportZEshopTordevelKatalog(bool complete, IEnumerable<int>? produkty)
        {
            HashSet<string>? idProduktu = null;
            // An empty list is treated like null: a full import that also updates the validity of
            // products missing from the feed.
            if (produkty?.Any() ?? false)
            {
                // The Oids are copied to an array so the query can use them in its Contains
                // filter.
                int[] oids = produkty.ToArray();
                // Selected products without an e-shop ID are dropped; if none of them has one, the
                // set is empty but not null, so nothing is imported and no product has its
                // validity changed.
                using (DatovyProstor prostor = VytvorDatovyProstorImportuTordevel())
                    idProduktu = new HashSet<string>(prostor.Query<Produkt>().Where(x => oids.Contains(x.Oid) && x.IDpolozkyEshop != null).Select(x => x.IDpolozkyEshop).ToArray(), StringComparer.Ordinal);
            }
            using var client = new System.Net.Http.HttpClient();
            using var stream = new FilteredXmlReadStream(await client.GetStreamAsync($"{TordevelAPIURL}/xml/?agenda=stock&hash={TordevelHash}"), 0x0b, false);
            // The filter's presence alone switches on onlysomeproducts, so a filtered import never
            // touches the validity of unlisted products.
            return await ImportZEshopTordevelKatalog(stream, complete, idProduktu != null, idProduktu);
        }

        /// <summary>
        /// Importuje katalog Tordevel z XML (např. ze souboru): produkty jsou prvky dataPackItem, čtou se po dávkách.
        /// S <paramref name="onlysomeproducts"/> se produkty chybějící v XML nezneplatňují; s <paramref name="idProduktu"/>
        /// se importují jen produkty s těmito ID.
        /// </summary>
        public static async Task<bool> ImportZEshopTordevelKatalog(Stream xml, bool complete, bool onlysomeproducts, ISet<string>? idProduktu = null)
        {
            using XmlReader reader = XmlReader.Create(xml, new XmlReaderSettings { Async = false, IgnoreWhitespace = true, CheckCharacters = false });
            // Captures reader and returns up to TordevelImportBatchSize matching items.
            // Non-matching items do not fill the batch, so only the end of the stream yields the
            // empty array that stops ImportTordevel.
            Task<XElement[]> readBatch()
            {
                var batch = new List<XElement>();
                while (batch.Count < TordevelImportBatchSize && !reader.EOF)
                {
                    // ReadFrom consumes the whole element and moves the reader past it, so only
                    // the other branch calls Read; that branch also steps into other elements,
                    // finding dataPackItem at any depth.
                    if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "dataPackItem")
                    {
                        var item = (XElement)XNode.ReadFrom(reader);
                        // With a filter, items lacking an id attribute are skipped; without one,
                        // every item is kept.
                        if (idProduktu == null || (GetTordevelProductId(item) is { } id && idProduktu.Contains(id)))
                            batch.Add(item);
                    }
                    else
                        reader.Read();
                }
                // The reader is synchronous; the result is wrapped in a completed task to match
                // the delegate ImportTordevel expects.
                return Task.FromResult(batch.ToArray());
            }
            // onlyplatnost false means products are written, not only their validity; totalCount
            // null makes the progress show a plain count.
            return await ImportTordevel(false, readBatch, null, complete, onlysomeproducts);
        }

        /// <summary>ID produktu e-shopu (atribut id prvku, jako TordevelProdukt.Id); porovnává se s Produkt.IDpolozkyEshop.</summary>
        static string? GetTordevelProductId(XElement produkt) => produkt.Attributes().FirstOrDefault(x => x.Name.LocalName == "id")?.Value;

        /// <summary>
        /// Uses the same validation logic and label as the data space in TypicalProcess.
        /// </summary>
        static DatovyProstor VytvorDatovyProstorImportuTordevel() =>
            new DatovyProstor(typeof(Produkt), ProduktValidace.LogikaImportuTordevelKatalogu, "import katalogu");

        /// <summary>
        /// Zpracuje dávku naráz; když se to nepovede, zpracuje její produkty po jednom, chybné ohlásí přes
        /// <paramref name="priChybe"/> a vrátí jejich počet.
        /// </summary>
        static async Task<int> ImportujTordevelDavkuSObsluhouChyb(XElement[] batch, Func<XElement[], Task> zpracuj, Action<XElement, Exception> priChybe)
        {
            // A failure of a batch with more than one item is caught by the empty filtered catch
            // and falls through to the per-item retry below.
            try
            {
                await zpracuj(batch);
                return 0;
            }
            catch (Exception) when (batch.Length > 1)
            {
            }
            catch (Exception ex)
            {
                // Reached when a single-item batch fails; its one item is reported directly rather
                // than retried.
                priChybe(batch[0], ex);
                return 1;
            }
            int preskoceno = 0;
            // Each product is retried as its own batch. Example: 50 items with 2 faulty ones fail
            // together, then 50 single calls run and 2 is returned.
            foreach (XElement produkt in batch)
            {
                try
                {
                    await zpracuj(new[] { produkt });
                }
                catch (Exception ex)
                {
                    priChybe(produkt, ex);
                    preskoceno++;
                }
            }
            return preskoceno;
        }
    }

    /// <summary>
    /// Zápis dávky produktů z katalogu Tordevel do produktů (podle IDpolozkyEshop).
    /// </summary>
    internal static class TordevelImports
    {
        /// <summary>
        /// Feed VAT codes mapped to rates; an unknown or missing code leaves the stored rate
        /// unchanged.
        /// </summary>
        static readonly Dictionary<string, DruhSazbyDPHEnum> sazby = new Dictionary<string, DruhSazbyDPHEnum>
        {
            { "high", DruhSazbyDPHEnum.Základní_sazba },
            { "low", DruhSazbyDPHEnum.Snížená_sazba },
            { "third", DruhSazbyDPHEnum.Druhá_snížená_Sazba },
            { "none", DruhSazbyDPHEnum.Osvobozeno },
        };

        /// <summary>
        /// Založí nebo aktualizuje produkty dávky v jednom datovém prostoru: název, kód, EAN, popis, výrobce, sazbu DPH,
        /// platnost, URL, polské a slovenské lokalizace, ceny v aktuálních obdobích ceníků E (cena) a F (cena po
        /// registraci), když se liší od uložených; u úplného importu i chybějící kategorie (z právě importovaných)
        /// a po uložení chybějící výchozí obrázky. Neuložení vyhodí výjimku.
        /// </summary>
        public static async Task TypicalProcess(XElement[] batch, bool complete, ILookup<int, string>? obrazkydict, ILookup<int, string>? kategoriedict,
            Dictionary<int, decimal> ceny, Dictionary<int, decimal> cenyreg, int? zemePolskoOid, int? zemeSlovenskoOid, int[] kategorieOids,
            int cenikNaObdobiEOid, int cenikNaObdobiFOid, int materialovaSkupinaOid)
        {
            // Items without an ID are dropped before any lookup.
            var polozky = batch.Select(x => new TordevelProdukt(x)).Where(x => x.Id != null).ToArray();
            string[] idcka = polozky.Select(x => x.Id!).ToArray();
            var noveObrazky = new List<(Produkt produkt, string[] url)>();
            // A fresh data space per call, so a single-item retry saves independently of the
            // failed batch.
            using (DatovyProstor prostor = new DatovyProstor(typeof(Produkt), ProduktValidace.LogikaImportuTordevelKatalogu, "import katalogu"))
            {
                // If several products share an e-shop ID, only the first is updated.
                var existujici = prostor.Query<Produkt>().Where(x => idcka.Contains(x.IDpolozkyEshop)).ToArray().GroupBy(x => x.IDpolozkyEshop).ToDictionary(x => x.Key, x => x.First());
                // Only categories whose Oids ImportTordevel just obtained from the category import
                // are offered; a duplicate code keeps the first.
                var kategorie = complete ? prostor.Query<KategorieProduktu>().Where(x => kategorieOids.Contains(x.Oid)).ToArray().GroupBy(x => x.Kod).ToDictionary(x => x.Key, x => x.First()) : null;
                var cenikE = prostor.Session.GetObjectByKey<CenikNaObdobi>(cenikNaObdobiEOid);
                var cenikF = prostor.Session.GetObjectByKey<CenikNaObdobi>(cenikNaObdobiFOid);
                // A missing country Oid gives null, which makes NastavLokalizaci skip that
                // language.
                var zemePL = zemePolskoOid is { } pl ? prostor.Session.GetObjectByKey<Zeme>(pl) : null;
                var zemeSK = zemeSlovenskoOid is { } sk ? prostor.Session.GetObjectByKey<Zeme>(sk) : null;
                // Caches manufacturers by name within the batch, so two products naming the same
                // new manufacturer share one new record instead of creating two.
                var vyrobci = new Dictionary<string, Vyrobce>();

                foreach (TordevelProdukt polozka in polozky)
                {
                    // A newly created product is added to the dictionary, so a repeated ID later
                    // in the batch updates it rather than creating another.
                    if (!existujici.TryGetValue(polozka.Id!, out Produkt produkt))
                    {
                        // The material group is set only when the product is created.
                        produkt = new Produkt(prostor.Session) { IDpolozkyEshop = polozka.Id, MS = prostor.Session.GetObjectByKey<MaterialovaSkupina>(materialovaSkupinaOid) };
                        existujici[polozka.Id!] = produkt;
                    }
                    produkt.Nazev = polozka.Nazev;
                    // The code is kept when the feed omits it, while the name, EAN, description,
                    // URL and validity below are overwritten even with null.
                    if (polozka.Kod != null)
                        produkt.Kod = polozka.Kod;
                    produkt.EAN = polozka.Ean;
                    produkt.Popis = polozka.Popis;
                    produkt.Url = polozka.Url;
                    produkt.JePlatny = polozka.JePlatny;
                    if (polozka.SazbaDph != null && sazby.TryGetValue(polozka.SazbaDph, out var druh))
                        produkt.DruhSazbyDPH = druh;
                    if (polozka.Vyrobce != null)
                    {
                        if (!vyrobci.TryGetValue(polozka.Vyrobce, out var vyrobce))
                            vyrobci[polozka.Vyrobce] = vyrobce = prostor.Query<Vyrobce>().FirstOrDefault(x => x.Nazev == polozka.Vyrobce) ?? new Vyrobce(prostor.Session) { Nazev = polozka.Vyrobce };
                        produkt.Vyrobce = vyrobce;
                    }

                    NastavLokalizaci(produkt, zemePL, polozka.NazevPL, polozka.SazbaDphPL);
                    NastavLokalizaci(produkt, zemeSK, polozka.NazevSK, polozka.SazbaDphSK);

                    NastavCenu(produkt, cenikE, ceny, polozka.Cena);
                    NastavCenu(produkt, cenikF, cenyreg, polozka.CenaPoRegistraci);

                    if (complete)
                    {
                        // Unsaved products (Oid not above zero) count as having no categories; a
                        // product missing from the lookup gets an empty set.
                        var maKategorie = produkt.Oid > 0 && kategoriedict != null ? kategoriedict[produkt.Oid].ToHashSet() : new HashSet<string>();
                        // Distinct avoids linking one category twice when the feed repeats a code;
                        // codes not among the imported categories are ignored.
                        foreach (string kod in polozka.KodyKategorii.Where(x => !maKategorie.Contains(x)).Distinct())
                        {
                            if (kategorie!.TryGetValue(kod, out var katg))
                                produkt.Kategorie.Add(new VazbaProduktKategorie(prostor.Session) { Kategorie = katg });
                        }
                        // Images are matched by URL against the stored current-version URLs, so an
                        // image stored under a different URL counts as missing.
                        var maObrazky = produkt.Oid > 0 && obrazkydict != null ? obrazkydict[produkt.Oid].ToHashSet() : new HashSet<string>();
                        string[] chybi = polozka.VychoziObrazky.Where(x => !maObrazky.Contains(x)).ToArray();
                        if (chybi.Length > 0)
                            noveObrazky.Add((produkt, chybi));
                    }
                }
                // Saving first gives new products their stored identity before their gallery is
                // filled; a failed save throws so the batch handler can retry per item.
                if (!prostor.Save(true))
                    throw prostor.Exception ?? new InvalidOperationException("Dávku produktů Tordevel se nepodařilo uložit.");

                foreach (var (produkt, urls) in noveObrazky)
                {
                    // Products without a gallery folder get no images.
                    var slozka = produkt.DejFotogalerii();
                    if (slozka == null)
                        continue;
                    foreach (string url in urls)
                        await DokumentyHelperCore.Implementace.NahrejSouborDoSlozky(url, slozka);
                }
                // A second save is made only if some product had missing images.
                if (noveObrazky.Count > 0 && !prostor.Save(true))
                    throw prostor.Exception ?? new InvalidOperationException("Obrázky produktů Tordevel se nepodařilo uložit.");
            }
        }

        static void NastavLokalizaci(Produkt produkt, Zeme? zeme, string? nazev, string? sazba)
        {
            // One localisation per country, created only when the feed gives a name or a rate for
            // it.
            if (zeme == null || (nazev == null && sazba == null))
                return;
            var lokalizace = produkt.Lokalizace.FirstOrDefault(x => x.Zeme?.Oid == zeme.Oid);
            if (lokalizace == null)
            {
                lokalizace = new LokalizaceProduktu(produkt.Session) { Zeme = zeme };
                produkt.Lokalizace.Add(lokalizace);
            }
            if (nazev != null)
                lokalizace.Nazev = nazev;
            if (sazba != null && sazby.TryGetValue(sazba, out var druh))
                lokalizace.DruhSazbyDPH = druh;
        }

        /// <summary>Cena v období ceníku, jen když se liší od nejvyšší dosud uložené ceny produktu v tomto ceníku.</summary>
        static void NastavCenu(Produkt produkt, CenikNaObdobi? obdobi, Dictionary<int, decimal> ulozene, decimal cena)
        {
            // The comparison uses the snapshot of each product's highest price in this list across
            // all periods. Example: stored 120 and 150, feed 150 leaves the price unchanged; feed
            // 120 is written into the current period's row. Unsaved products always get the price.
            if (obdobi == null || (produkt.Oid > 0 && ulozene.TryGetValue(produkt.Oid, out var puvodni) && puvodni == cena))
                return;
            var radek = produkt.Ceny.FirstOrDefault(x => x.CenikNaObdobi?.Oid == obdobi.Oid);
            if (radek == null)
            {
                radek = new CenaProduktu(produkt.Session) { CenikNaObdobi = obdobi };
                produkt.Ceny.Add(radek);
            }
            radek.Cena = cena;
        }
    }
}
