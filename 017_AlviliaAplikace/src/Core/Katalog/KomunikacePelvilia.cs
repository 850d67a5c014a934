/*
 * Refreshes stock availability for one supplier's catalogue products from an external API and logs
 * the run as one event. AktualizujDostupnostDlePelviliaAsync does the work in one data session. It
 * reads the API address from configuration and finds the supplier firm by a fixed Dic. It then
 * deletes that supplier's product-code records, downloads the package list and maps each package's
 * state name through TryResolveKodProduktProSubjekt. Each package that matches exactly one
 * catalogue product gets a stock record, and all changes are saved once at the end. Any failure is
 * caught, so the method always finishes by writing the accumulated log.
 */
using Alvilia.Komunikace;
using System;
using System.Linq;
using DevExpress.Xpo;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Threading.Tasks;
using Torravio.Framework;

namespace Alvilia.Aplikace.Core.Katalog
{
    public static class KomunikacePelvilia
    {
        [GodFunction]
        public static async Task AktualizujDostupnostDlePelviliaAsync()
        {

            // True only when the current year's string equals "2022". It switches on the extra
            // per-product lines for updated and missing products.
            bool testLog = $"2022" == DateTime.Now.Year.ToString();
            SupervisorCore.ShowWaitWindow("Probíhá aktualizace dostupnosti z API PELVILIA");
            string log = $"Začátek aktualizace v {DateTime.Now}{Environment.NewLine}{Environment.NewLine}";
            // Declared outside the try so the catch message can name the package code being
            // processed when the failure happened. It stays empty if the failure comes before the
            // loop.
            string kodProduktPelvilia = string.Empty;
            string pelviliaApi = string.Empty;
            using (var datovyProstor = new DatovyProstor<KodProduktuProSubjekt>("aktualizace dostupnosti z PELVILIA") { SuspendAfterSaved = true })
            {
                try
                {
                    Session s = datovyProstor.Session;

                    // Yields null when no configuration row has this Kod, which the next check
                    // treats the same as an empty path.
                    pelviliaApi = s.Query<CestaKSouboru>().FirstOrDefault(x => x.Kod == "PelviliaApi")?.Cesta;
                    if (string.IsNullOrEmpty(pelviliaApi))
                    {
                        log += $"API PELVILIA nemá nastavenou nutnou konfiguraci.{Environment.NewLine}";
                        // Caught by the catch below, so the run still ends with the event log
                        // instead of propagating.
                        throw new Exception("API PELVILIA nemá nastavenou nutnou konfiguraci.");
                    }

                    var xpqFirma = s.Query<Firma>();
                    var dodavatel = xpqFirma.FirstOrDefault(x => x.Dic == "PL6192057340");
                    // When no firm has this Dic, the Oid falls back to 0. The whole update is then
                    // skipped, nothing is saved, and the log holds only the start and end lines.
                    int oidDodavatele = dodavatel?.Oid ?? 0;
                    if (oidDodavatele > 0)
                    {
                        var xpq = s.Query<KodProduktuProSubjekt>();
                        var produktProDodavateleKKvalitniSpravouGrafickychDat = xpq.Where(x => x.Subjekt.Oid == oidDodavatele);
                        // All of this supplier's product-code records are deleted before the feed
                        // is read and committed only with the final save. A catalogue product absent
                        // from the feed therefore keeps no stock entry from an earlier run.
                        foreach (var produktpm in produktProDodavateleKKvalitniSpravouGrafickychDat) produktpm.Delete();

                        var xpqDostupnost = s.Query<DostupnostProduktuProSubjekt>();
                        var dostupnosti = xpqDostupnost.Where(x => x.Subjekt.Oid == oidDodavatele);
                        // ToDictionary throws on a duplicate Kod. That aborts the run through the
                        // catch before anything is saved.
                        var dostupnostiprosubjekt = dostupnosti.ToDictionary(x => x.Kod);

                        var client = new PelviliaAPI(pelviliaApi);
                        // The only asynchronous step. Everything before and after it runs against
                        // the same session.
                        var vysledekGet = await client.GetAvailableProductsAsync();

                        /// Načtení všech dostupností
                        var dostupnost = s.Query<DostupnostProduktu>().ToDictionary(x => x.Kod);

                        var xpqProdukt = s.Query<Produkt>().Where(x => !string.IsNullOrEmpty(x.KodDodavatele));
                        // Maps each supplier code to the Oids of all products carrying it, so a
                        // code shared by several products yields several Oids.
                        var produktProDodavateleKKvalitniSpravouGrafickychDat2 = xpqProdukt.Select(x => new { x.KodDodavatele, x.Oid }).ToLookup(x => x.KodDodavatele, x => x.Oid);

                        // Reads in transaction, so this lookup holds only records not deleted
                        // above. Products missing from it get a new record below.
                        var vsechnyKodyProduktuProSubjektPelvilia = new XPQuery<KodProduktuProSubjekt>(s, true).Where(x => x.Subjekt.Oid == oidDodavatele && x.Produkt.KodDodavatele != null).ToDictionary(x => x.Produkt.Oid);

                        foreach (var product in vysledekGet.Packages)
                        {
                            // The package code is turned into a string because it is compared with
                            // the string KodDodavatele keys of the lookup.
                            kodProduktPelvilia = product.PackageCode.ToString();
                            string dostupnostNazevPelvilia = product.State.StateName;

                            // When this is false, the state name is unknown and the package
                            // changes nothing.
                            if (TryResolveKodProduktProSubjekt(dostupnost, dostupnostiprosubjekt, dodavatel, dostupnostNazevPelvilia, out DostupnostProduktu dostupnostPelvilia, out bool skladem, out double mnozstvi))
                            {
                                var produktyProPelvilia = produktProDodavateleKKvalitniSpravouGrafickychDat2.Where(x => x.Key == kodProduktPelvilia).SelectMany(x => x);
                                // A stock record is written only for an unambiguous match. Two or
                                // more products with the same code are only reported.
                                if (produktyProPelvilia.Count() == 1)
                                {
                                    // Reuses the supplier's existing record for the product when
                                    // the lookup has one. Otherwise it creates a new record bound
                                    // to that product and to the supplier.
                                    if (vsechnyKodyProduktuProSubjektPelvilia == null || !vsechnyKodyProduktuProSubjektPelvilia.TryGetValue(produktyProPelvilia.FirstOrDefault(), out KodProduktuProSubjekt kodProduktuProSubjektPelvilia))
                                        kodProduktuProSubjektPelvilia = new KodProduktuProSubjekt(s) { Produkt = s.GetObjectByKey<Produkt>(produktyProPelvilia.FirstOrDefault()), Subjekt = s.GetObjectByKey<Subjekt>(oidDodavatele) };

                                    kodProduktuProSubjektPelvilia.Skladem = skladem;
                                    kodProduktuProSubjektPelvilia.Mnozstvi = mnozstvi;
                                    kodProduktuProSubjektPelvilia.Dostupnost = dostupnostPelvilia;

                                    if (testLog)
                                        log += $"V katalogu bylo aktualizováno zboží s kódem {kodProduktPelvilia}{Environment.NewLine}";
                                }
                                else if (produktyProPelvilia.Count() > 1)
                                {
                                    // Ambiguous codes are logged on every run, unlike the
                                    // test-only lines.
                                    log += $"V katalogu bylo nalezno {produktyProPelvilia.Count()}x zboží s kódem {kodProduktPelvilia}{Environment.NewLine}";
                                }
                                else
                                {
                                    if (testLog)
                                        log += $"V katalogu nebylo nalezno zboží s kódem {kodProduktPelvilia}{Environment.NewLine}";
                                }
                            }
                            else
                            {
                                log += $"Nalezen neznámý název dostupnosti v PELVILIA API: {dostupnostNazevPelvilia}{Environment.NewLine}";
                            }
                        }
                        // A false result becomes an exception, using the data space's own
                        // exception when it has one, and the catch below handles it. Here
                        // kodProduktPelvilia holds the last package's code, not necessarily the
                        // one that failed.
                        if (!datovyProstor.Save(true))
                            throw datovyProstor.Exception ?? new Exception($"Nepodařilo se uložit data v prostoru pro aktualizaci zboží {kodProduktPelvilia} z PELVILIA");
                    }
                }
                catch (Exception e)
                {
                    SupervisorCore.LogException(e);
                    // e.ToStringAdv() is appended right after the code with no separator.
                    log += $"Nepodařila aktualizce dostupnosti pro zboží s kódem {kodProduktPelvilia}{e.ToStringAdv()}{Environment.NewLine}";
                }
            }

            log += $"{Environment.NewLine}Dokončena aktualizace zboží v {DateTime.Now}{Environment.NewLine}{Environment.NewLine}";
            // Runs on success and failure alike, because it follows both the using block and the
            // catch.
            SupervisorCore.LogEvent($"Aktualizace zboží PELVILIA {DateTime.Now}", log);
        }

        /// <summary>
        /// Maps a state name to an availability record, an in-stock flag and a quantity.
        /// Supplier-specific mappings are tried first, and a fixed set of names is the fallback. It
        /// returns false only for a name that neither recognises. The record may still be null on a
        /// true result when the dictionary lacks the key "100" or "10".
        /// </summary>
        static bool TryResolveKodProduktProSubjekt(Dictionary<string, DostupnostProduktu> dostupnosti, Dictionary<string, DostupnostProduktuProSubjekt> dostupnostiprosubjekt, Subjekt subjekt, string dostupnostNazevPelvilia, out DostupnostProduktu dostupnost, out bool skladem, out double mnozstvi)
        {

            // A match here takes precedence over the fixed names below. Its outputs are returned
            // unchanged.
            if (DostupnostProduktuProSubjekt.TryResolveKodProduktProSubjekt(dostupnostiprosubjekt, subjekt, dostupnostNazevPelvilia, null, out dostupnost, out skladem, out mnozstvi))
            {
                return true;
            }

            switch (dostupnostNazevPelvilia)
            {
                case "Brak w magazynie": // není na skladě
                    {
                        // TryGetValue leaves dostupnost null when the key is absent. The case
                        // still ends by returning true.
                        dostupnosti.TryGetValue("100", out dostupnost);
                        skladem = false;
                        mnozstvi = 0;
                        break;
                    }
                case "Stan wysoki": // na skladě v množství 10
                    {
                        // The three in-stock names share the record keyed "10" and differ only in
                        // quantity.
                        dostupnosti.TryGetValue("10", out dostupnost);
                        skladem = true;
                        mnozstvi = 10;
                        break;
                    }
                case "Stan niski": // na skladě v množství 1
                    {
                        dostupnosti.TryGetValue("10", out dostupnost);
                        skladem = true;
                        mnozstvi = 1;
                        break;
                    }
                case "Stan średni": // na skladě v množství 5
                    {
                        dostupnosti.TryGetValue("10", out dostupnost);
                        skladem = true;
                        mnozstvi = 5;
                        break;
                    }
                default:
                    {
                        // All out parameters are assigned before returning false, as C# requires,
                        // even though the caller ignores them on false.
                        dostupnosti.TryGetValue("100", out dostupnost);
                        skladem = false;
                        mnozstvi = 0;
                        return false;
                    }
            }
            return true;
        }
    }
}
