/*
 * Refreshes stock availability for one supplier's products from the ELTAP API inside a single data
 * space, and writes a running text log that is recorded as an event at the end. The supplier
 * company is found by a fixed tax identifier, and its existing product codes are marked for
 * deletion. Each API row is matched to exactly one catalogue product by EAN, and that product's
 * code record is filled with stock flag, quantity and availability from the private helper. Any
 * exception, including a failed save, is caught and logged rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Torravio.Framework;
using static Alvilia.Komunikace.EltapAPI;

namespace Alvilia.Aplikace.Core.Katalog
{
    [GodFunction]
    public static class KomunikaceEltap
    {
        [GodFunction]
        public static async Task AktualizujDostupnostDleEltapAsync()
        {
            SupervisorCore.ShowWaitWindow("Probíhá aktualizace dostupnosti z API ELTAP");

            // Log text grows throughout the run and is written out at the end even when the run
            // fails.
            string strerror = "Začátek aktualizace v " + DateTime.Now + Environment.NewLine + Environment.NewLine;
            string ean = string.Empty;
            
            using (DatovyProstor ps = new DatovyProstor<KodProduktuProSubjekt>("aktualizace dostupnosti z ELTAP") { SuspendAfterSaved = true })
            {
                try
                {
                    Session ss = ps.Session;

                    // The API address comes from the path record with code "EltapApi"; if it is
                    // missing or empty, the thrown exception lands in the catch below.
                    var APIURL = ss.Query<CestaKSouboru>().Where(x => x.Kod == "EltapApi")?.FirstOrDefault()?.Cesta;
                    if (string.IsNullOrEmpty(APIURL))
                    {
                        strerror += "API ELTAP"+" nemá nastavenou nutnou konfiguraci."+Environment.NewLine;
                        throw new Exception("API ELTAP"+" nemá nastavenou nutnou konfiguraci.");
                    }
                    
                    var eltap = new Alvilia.Komunikace.EltapAPI(APIURL);

                    var firma = ss.Query<Firma>().Where(x => x.Dic == "PL6192050823").FirstOrDefault();
                    // A missing company gives 0, so the whole update is skipped and only the start
                    // and end lines are logged.
                    int oidDodavatele = firma?.Oid ?? 0;
                    if (oidDodavatele > 0)
                    {
                        // vymažu kódy ze zboží, protože jinak by mohly být kódy staré po provedeném importu
                        foreach (KodProduktuProSubjekt kod in ss.Query<KodProduktuProSubjekt>().Where(x => x.Subjekt.Oid == oidDodavatele))
                        {
                            kod.Delete();
                        }
                        // The deletion is committed only with the final save, so if the API call
                        // or a later step fails, the supplier's codes stay as they were.

                        var dostupnosti = ss.Query<DostupnostProduktuProSubjekt>().Where(x => x.Subjekt.Oid == oidDodavatele).ToDictionary(x => x.Kod);

                        
                        // hlavni vstup pro komunikaci s API
                        AvailableProducts avap = await eltap.GetAvailableProductsAsync();
                        
                        // ToDictionary throws on a duplicate key, which aborts the run through the
                        // catch.
                        var dostupnostiprodukty = ss.Query<DostupnostProduktu>().ToDictionary(x => x.Kod);
                        // A lookup returns an empty sequence for an unknown EAN, so the branches
                        // below need no key check.
                        var produkty = ss.Query<Produkt>().Where(x => !string.IsNullOrEmpty(x.EAN) && x.Dodavatel.Oid == oidDodavatele).Select(x => new { x.EAN, x.Oid }).ToLookup(x => x.EAN, x => x.Oid);
                        // Keyed by product Oid so each matched product reuses its existing code
                        // record; a duplicate product here also throws.
                        var kodprosubjekt = new XPQuery<KodProduktuProSubjekt>(ss, true).Where(x => x.Subjekt.Oid == oidDodavatele && x.Produkt.EAN != null).ToDictionary(x => x.Produkt.Oid);
                        List<int> lstoidyprosubjekt = new List<int>();
                        foreach (DataList d in avap.Data)
                        {
                            long dostupnemnozstvi = d.AvailableQuantity;
                            // Kept outside the loop so the save-failure and catch messages name
                            // the last EAN processed.
                            ean = d.Ean;
                            string kod = string.Empty;

                            if (TryResolveKodProduktProSubjekt(dostupnostiprodukty, dostupnosti, firma, dostupnemnozstvi, out DostupnostProduktu dostupnost, out bool skladem, out double mnozstvi))
                            {
                                var o = produkty[ean];
                                // Only an unambiguous match is written: for example, two products
                                // sharing the EAN are logged as "2x" and left unchanged.
                                if (o.Count() == 1)
                                {
                                    lstoidyprosubjekt.Add(o.FirstOrDefault());

                                    // čistá radost, musím používat LinqToXpo i když nemam většinu filtrů vyplněny
                                    // v opačném případě by se následně nedaly referencovat ostatní související tabulky než sama persistence

                                    if (!(kodprosubjekt?.TryGetValue(o.FirstOrDefault(), out KodProduktuProSubjekt kodtodap) ?? false))
                                    {
                                        kodtodap = new KodProduktuProSubjekt(ss)
                                        {
                                            Produkt = ss.GetObjectByKey<Produkt>(o.FirstOrDefault()),
                                            Subjekt = ss.GetObjectByKey<Subjekt>(oidDodavatele)
                                        };
                                    }

                                    kodtodap.Skladem = skladem;
                                    // The raw API quantity is stored here, not the mnozstvi
                                    // returned by the helper.
                                    kodtodap.Mnozstvi = dostupnemnozstvi;
                                    kodtodap.Dostupnost = dostupnost;

                                    strerror += "V katalogu bylo aktualizováno zboží s kódem " + ean + Environment.NewLine;
                                }
                                else if (o.Count() > 1)
                                    strerror += "V katalogu bylo nalezno " + o.Count().ToString() + "x zboží s kódem " + ean + Environment.NewLine;
                                else
                                    strerror += "V katalogu nebylo nalezno zboží s EAN " + ean + Environment.NewLine;
                            }
                            else
                            {
                                strerror += "V katalogu dostupností nebyla nalezena dostupnost ELTAP s kódem " + kod + Environment.NewLine;
                            }
                        }

                        // The save commits the deletions and the updates together; a false result
                        // is turned into an exception so it reaches the catch.
                        if (!ps.Save()) throw ps.Exception ?? new Exception("Nepodařilo se uložit data v prostoru pro aktualizaci zboží " + ean + " z ELTAP");
                    }

                }
                catch (Exception ex)
                {
                    // Swallowed here, so the returned task completes normally even when nothing
                    // was saved.
                    SupervisorCore.LogException(ex);
                    strerror += "Nepodařila aktualizce dostupnosti pro zboží s EANem " + ean + ex.ToStringAdv() + Environment.NewLine;
                }
            }
            strerror += "Dokončena aktualizace zboží v " + DateTime.Now + Environment.NewLine + Environment.NewLine;
            SupervisorCore.LogEvent("Aktualizace zboží ELTAP " + DateTime.Now, strerror);
        }

        /// <summary>
        /// Tries the subject-specific availability first, passing no code and the quantity as a
        /// double. If that fails, it falls back to generic availability records by fixed keys.
        /// Example: quantity 5 with no subject match gives key "10", skladem true and mnozstvi 5.0.
        /// Quantity 0 gives key "100" and skladem false.
        /// </summary>
        private static bool TryResolveKodProduktProSubjekt(Dictionary<string, DostupnostProduktu> dostupnosti, Dictionary<string, DostupnostProduktuProSubjekt> dostupnostiprosubjekt, Subjekt subjekt, long dostupneMnozstviEltap, out DostupnostProduktu dostupnost, out bool skladem, out double mnozstvi)
        {
            if (DostupnostProduktuProSubjekt.TryResolveKodProduktProSubjekt(dostupnostiprosubjekt, subjekt, null, Convert.ToDouble(dostupneMnozstviEltap), out dostupnost, out skladem, out mnozstvi))
            {
                return true;
            }
            else
            {
                if (dostupneMnozstviEltap > 0)
                {
                    // If the key is absent, TryGetValue leaves dostupnost null, and the product is
                    // then saved with no availability.
                    dostupnosti.TryGetValue("10", out dostupnost);
                    skladem = true;
                    mnozstvi = dostupneMnozstviEltap;
                }
                else
                {
                    dostupnosti.TryGetValue("100", out dostupnost);
                    skladem = false;
                    mnozstvi = dostupneMnozstviEltap;
                }
            }
            // The fallback path also reports success.
            return true;
        }
    }
}
