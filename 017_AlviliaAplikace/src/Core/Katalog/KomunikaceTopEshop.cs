/*
 * Refreshes one supplier's stock data from the TopEshop API feed inside a single data-space
 * transaction. The run reads the API setting, finds the supplier firm by a fixed Dic value and
 * removes its product codes. It then walks the feed, matches each offer to a catalogue product by
 * EAN, and creates a code that carries the stock flag, quantity and availability chosen by the
 * private helper. One save at the end commits everything; exceptions are caught, and the
 * accumulated text log is written as an event after the data space closes.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace.Core.Katalog
{
    public static class KomunikaceTopEshop
    {
        /// <summary>
        /// Failures inside the data space are not rethrown to the caller; they are logged as
        /// warnings and appended to the run log instead.
        /// </summary>
        [GodFunction]
        public static async Task AktualizujDostupnostDleTopEshopAsync()
        {
            SupervisorCore.ShowWaitWindow("Probíhá aktualizace dostupnosti z API TopEshop");

            string log = "Začátek aktualizace v " + DateTime.Now.ToString() + Environment.NewLine + Environment.NewLine;

            // Kept outside the try so that the catch block and the save error can name the last
            // EAN read from the feed.
            var ean = string.Empty;

            var apirok = string.Empty;

            using (var dps = new DatovyProstor<KodProduktuProSubjekt>("aktualizace dostupnosti z TopEshop"))
            {
                dps.SuspendAfterSaved = true;

                try
                {
                    var xs = dps.Session;
                    // The API client is built from the Cesta value of the CestaKSouboru row with
                    // code "TopEshopApi"; a missing row or an empty value aborts the run through
                    // the catch.
                    apirok = xs.Query<CestaKSouboru>().Where(x => x.Kod == "TopEshopApi").FirstOrDefault()?.Cesta;

                    if (string.IsNullOrEmpty(apirok))
                    {
                        log += "API TopEshop nemá nastavenou nutnou konfiguraci." + Environment.NewLine;
                        throw new Exception("API TopEshop nemá nastavenou nutnou konfiguraci.");
                    }

                    var topEshopDic = "PL8351604609";
                    var dodavatel = xs.Query<Firma>().Where(x => x.Dic == topEshopDic).FirstOrDefault();
                    // When no firm matches, this is 0, which skips the whole update and only logs
                    // the missing Dic.
                    var oidDodavatele = dodavatel?.Oid ?? 0;
                    if (oidDodavatele > 0)
                    {
                        // All existing codes for this supplier are deleted before the feed is
                        // fetched and committed only with the final save, so a feed failure
                        // leaves the supplier's codes as they were.
                        foreach (var k in xs.Query<KodProduktuProSubjekt>().Where(x => x.Subjekt.Oid == oidDodavatele))
                            k.Delete();

                        var dostupnostiprosubjekt = xs.Query<DostupnostProduktuProSubjekt>().Where(x => x.Subjekt.Oid == oidDodavatele)
                            .ToDictionary(x => x.Kod);
                        var offers = await new TopEshopAPI(apirok).GetAvailableProductsAsync();
                        // ToDictionary throws on duplicate Kod values, which would end the run in
                        // the catch before anything is saved.
                        var dostupnosti = xs.Query<DostupnostProduktu>().ToDictionary(x => x.Kod);
                        var produkty = xs.Query<Produkt>().Where(x => !String.IsNullOrEmpty(x.EAN) && x.Dodavatel.Oid == oidDodavatele)
                            .Select(x => new { EAN = x.EAN, Oid = x.Oid }).ToLookup(x => x.EAN, x => x.Oid);
                        // Read in transaction after the delete above, so this is expected to be empty
                        // and nearly every matched product gets a new code.
                        var kodyproduktu = new XPQuery<KodProduktuProSubjekt>(xs, true)
                            .Where(x => x.Subjekt.Oid == oidDodavatele && x.Produkt.EAN != null)
                            .ToDictionary(x => x.Produkt.Oid);
                        var vyskytzbozi = new List<int>();
                        foreach (var product in offers.Group.Products)
                        {
                            // The stock attribute is parsed with the current culture; offers where
                            // it is missing or not numeric are skipped without a log line.
                            var skladem = double.TryParse(product.Attributes.AttributeList.FirstOrDefault(x => x.Name == "Stan_magazynowy")?.Value?.Trim(), out var mnozstvi);
                            if (skladem)
                            {
                                ean = product.Attributes.AttributeList.FirstOrDefault(x => x.Name == "EAN")?.Value?.Trim();
                                var kod = string.Empty;
                                if (TryResolveKodProduktProSubjekt(dostupnosti,
                                                                   dostupnostiprosubjekt,
                                                                   dodavatel,
                                                                   mnozstvi,
                                                                   out var dostupnost,
                                                                   out var sklademNaSkladeDodavatele,
                                                                   out var mnozstviNaSkladeDodavatele))
                                {
                                    // A product is updated only when its EAN maps to exactly one
                                    // supplier product; for example, an EAN found on two products
                                    // logs the count 2 and creates no code.
                                    var nalezenaIdZbozi = produkty.Where(x => x.Key == ean).SelectMany(x => x);
                                    if (nalezenaIdZbozi.Count() == 1)
                                    {
                                        vyskytzbozi.Add(nalezenaIdZbozi.FirstOrDefault());
                                        var kodProduktu = kodyproduktu?.TryGetValue(nalezenaIdZbozi.FirstOrDefault(), out var value) == true ? value : null;
                                        if (kodProduktu == null)
                                        {
                                            var produkt = xs.GetObjectByKey<Produkt>(nalezenaIdZbozi.FirstOrDefault());
                                            // The feed's weight is filled in only when the product
                                            // has none recorded, and only for products that are
                                            // getting a new code.
                                            if (produkt.VahaKg == 0) produkt.VahaKg = product.Weight;
                                            kodProduktu = new KodProduktuProSubjekt(xs)
                                            {
                                                Produkt = produkt,
                                                Subjekt = xs.GetObjectByKey<Subjekt>(oidDodavatele)
                                            };
                                        }
                                        // The stock flag comes from the resolver, while the stored
                                        // quantity is the value parsed from the feed.
                                        kodProduktu.Skladem = sklademNaSkladeDodavatele;
                                        kodProduktu.Mnozstvi = mnozstvi;
                                        kodProduktu.Dostupnost = dostupnost;
                                        log += "V katalogu bylo aktualizováno zboží s kódem " + ean + Environment.NewLine;
                                    }
                                    else if (nalezenaIdZbozi.Count() > 1)
                                    {
                                        log += "V katalogu bylo nalezno " + nalezenaIdZbozi.Count() + "x zboží s kódem " + ean + Environment.NewLine;
                                    }
                                    else
                                    {
                                        log += "V katalogu nebylo nalezno zboží s EAN " + ean + Environment.NewLine;
                                    }
                                }
                                else
                                {
                                    log += "V katalogu dostupností nebyla nalezena dostupnost TopEshop s kódem " + kod + Environment.NewLine;
                                }
                            }
                        }
                        // A failed save is turned into an exception so that it reaches the catch
                        // and the warning log, using the data space's own exception when it has
                        // one.
                        if (!dps.Save()) throw dps.Exception ?? new Exception($"Nepodařilo se uložit data v prostoru pro aktualizaci zboží {ean} z TopEshop");
                    }
                    else
                    {
                        log += "Nepodařilo se najít dodavatele s DICem " + topEshopDic + Environment.NewLine;
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex, LogSeverityEnum.Warning);
                    log += "Nepodařila aktualizce dostupnosti pro zboží s EANem " + ean + ex.ToStringAdv() + Environment.NewLine;
                }
            }

            log += "Dokončena aktualizace zboží v " + DateTime.Now.ToString() + Environment.NewLine + Environment.NewLine;
        
            // Written after the data space is disposed, so successful runs and runs with caught
            // failures both reach the event log.
            SupervisorCore.LogEvent($"Aktualizace zboží TopEshop {DateTime.Now.ToString()}", log);
        }

        /// <summary>
        /// Picks availability, stock flag and quantity for one offer. The supplier-specific rules
        /// in DostupnostProduktuProSubjekt are tried first with the feed quantity, and the fixed
        /// fallback below applies only when they give no result.
        /// </summary>
        static bool TryResolveKodProduktProSubjekt(
            Dictionary<string, DostupnostProduktu> dostupnosti,
            Dictionary<string, DostupnostProduktuProSubjekt> dostupnostiprosubjekt,
            Subjekt subjekt,
            double dostupneMnozstviTopEshop,
            out DostupnostProduktu dostupnost,
            out bool skladem,
            out double mnozstvi)
        {
            if (DostupnostProduktuProSubjekt.TryResolveKodProduktProSubjekt(
                    dostupnostiprosubjekt,
                    subjekt,
                    null,
                    dostupneMnozstviTopEshop,
                    out dostupnost,
                    out skladem,
                    out mnozstvi))
            {
                return true;
            }

            // Fallback example: a feed quantity of 12 selects the availability with code "10", in
            // stock, quantity 12, while 0 or a negative value selects code "100", not in stock. A
            // missing code leaves the availability null, as TryGetValue sets the default.
            if (dostupneMnozstviTopEshop > 0)
            {
                dostupnosti.TryGetValue("10", out dostupnost);
                skladem = true;
                mnozstvi = dostupneMnozstviTopEshop;
            }
            else
            {
                dostupnosti.TryGetValue("100", out dostupnost);
                skladem = false;
                mnozstvi = dostupneMnozstviTopEshop;
            }

            return true;
        }
    }
}
