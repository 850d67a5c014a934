/*
 * Downloads the SIGNAL stock feed as semicolon-separated text and rewrites the supplier's
 * product-code links with an in-stock flag, quantity and availability taken from it.
 * AktualizujDostupnostDleSignal reads the endpoint from the CestaKSouboru row with Kod "SignalApi"
 * and finds the supplier firm by its DIČ. It deletes that supplier's KodProduktuProSubjekt rows,
 * builds lookup tables, and maps every feed line to a DostupnostProduktu through
 * TryResolveKodProduktProSubjekt. Any failure stops the run and is logged as an exception. A text
 * log is built up as the run goes and is always written as one event at the end.
 */
using DevExpress.Xpo.DB;
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Globalization;

namespace Alvilia.Aplikace
{
    public static class KomunikaceSignal
    {
        private const string fileName = "raportsignal.xml";
        /// <summary>
        /// Prepended to each feed Symbol to form the catalogue product code, so Symbol 123 is
        /// looked up as SIG-123.
        /// </summary>
        private const string productCodePrefix = "SIG-";
        /// <summary>
        /// One parsed feed row made from the first three semicolon cells in order; any further
        /// cells are ignored.
        /// </summary>
        private class SignalCsvLine
        {
            public string Symbol { get; set; }
            public string Name { get; set; }
            public string Availability { get; set; }
        }

        [GodFunction]
        public async static Task AktualizujDostupnostDleSignal()
        {
            // Per-product success lines are added only when this flag is true; mismatches and
            // errors are logged regardless.
            bool detailedLogging = "2023" == DateTime.Now.Year.ToString();
            SupervisorCore.ShowWaitWindow("Probíhá aktualizace dostupnosti z feedu SIGNAL");
            #region Log
            string logMessage = $"Začátek aktualizace v {DateTime.Now}{Environment.NewLine}{Environment.NewLine}";
            #endregion
            string kodProduktuSignal = string.Empty;
            string tmpdostupnostSignal = string.Empty;

            using (DatovyProstor dp = new DatovyProstor<KodProduktuProSubjekt>("aktualizace dostupnosti z feedu SIGNAL") { SuspendAfterSaved = true })
            {
                try
                {
                    var session = dp.Session;
                    var fileConf = session.Query<CestaKSouboru>().FirstOrDefault(x => x.Kod == "SignalApi");
                    // These static fields are overwritten on every run and become null when no
                    // configuration row exists.
                    addressApi = fileConf?.Cesta;
                    userName = fileConf?.PristupJmeno;
                    password = fileConf?.PristupHeslo;

                    // Only the address is checked; the throw sends control to the catch block, so
                    // the run ends with just the log event.
                    if (string.IsNullOrEmpty(addressApi))
                    {
                        logMessage += $"Feed SIGNAL nemá nastavenou nutnou konfiguraci.{Environment.NewLine}";
                        throw new Exception("Feed SIGNAL nemá nastavenou nutnou konfiguraci.");
                    }

                    var firma = session.Query<Firma>().FirstOrDefault(x => x.Dic == "PL6612163676");
                    // A missing firm yields 0 through the ?? fallback, so 0 doubles as "supplier
                    // not found".
                    int oidDodavatele = firma?.Oid ?? 0;
                    if (oidDodavatele == 0)
                    {
                        logMessage += $"Nenalezen DIČ dodavatele SIGNAL {Environment.NewLine}";
                        throw new Exception("Nenalezen DIČ dodavatele SIGNAL.");
                    }

                    // ⬇ CSV načtení
                    var csvLines = new List<SignalCsvLine>();
                    using (var http = new HttpClient())
                    {
                        // The whole response is read into memory; the first line is treated as a
                        // header and skipped.
                        string stock = await http.GetStringAsync(fileConf.Cesta);
                        var linesCsv = stock.Split('\n').Skip(1);
                        foreach (var line in linesCsv)
                        {
                            var cells = line.Split(';');
                            // Lines with fewer than three cells, such as the empty line left after
                            // a trailing newline, are dropped silently.
                            if (cells.Length >= 3)
                            {
                                csvLines.Add(new SignalCsvLine
                                {
                                    Symbol = cells[0],
                                    Name = cells[1],
                                    Availability = cells[2]
                                });

                            }
                        }
                    }

                    // ⬇ Vyčištění předchozích dostupností
                    foreach (var item in new XPQuery<KodProduktuProSubjekt>(session)
                                             .Where(x => x.Subjekt.Oid == oidDodavatele))
                        item.Delete();

                    // The removal is committed only with the final save. The link lookup below
                    // reads in transaction, so it sees the state after the supplier's links are gone.

                    // ⬇ Lookup dictionaries
                    var produktyBydodavateli = new XPQuery<Produkt>(session)
                                                    .Where(x => !string.IsNullOrEmpty(x.Kod)
                                                             && x.Dodavatel.Oid == oidDodavatele)
                                                    .Select(x => new { x.Kod, x.Oid })
                                                    .ToLookup(x => x.Kod, x => x.Oid);

                    // Keyed by product Oid; a second link for the same product would make
                    // ToDictionary throw and abort the whole run through the catch.
                    var kodyProduktuBySubjekt = new XPQuery<KodProduktuProSubjekt>(session, true)
                                                    .Where(x => x.Subjekt.Oid == oidDodavatele
                                                             && x.Produkt.KodDodavatele != null)
                                                    .ToDictionary(x => x.Produkt.Oid);

                    // All availability definitions keyed by Kod, used by the fallback mapping with
                    // codes such as "10" and "100"; duplicate Kod values make ToDictionary throw.
                    var dostupnosti = new XPQuery<DostupnostProduktu>(session)
                                                    .ToDictionary(x => x.Kod);

                    // The supplier-specific availability mapping, which is consulted before the
                    // built-in fallback rules.
                    var dostupnostiProSubjekt = new XPQuery<DostupnostProduktuProSubjekt>(session)
                                                    .Where(x => x.Subjekt.Oid == oidDodavatele)
                                                    .ToDictionary(x => x.Kod);

                    foreach (var entry in csvLines)
                    {
                        // Kept in outer variables so the catch and save-failure messages name the
                        // last code handled.
                        kodProduktuSignal = productCodePrefix + entry.Symbol;
                        tmpdostupnostSignal = entry.Availability;

                        // A false result means the availability text could not be parsed; the line
                        // is then logged and skipped.
                        if (KomunikaceSignal.TryResolveKodProduktProSubjekt(dostupnosti, dostupnostiProSubjekt, firma, tmpdostupnostSignal,
                               out DostupnostProduktu dostupnost, out bool skladem, out double mnozstvi))
                        {
                            // Scans every lookup group by key; a code shared by several products
                            // yields a count above 1 and is only logged, never updated.
                            var matches = produktyBydodavateli.Where(x => x.Key == kodProduktuSignal)
                                            .SelectMany(x => x);

                            int count = matches.Count();
                            if (count == 1)
                            {
                                // Reuses an existing link for the product or creates a new one in
                                // this session; either way the values below are set on it.
                                if (!kodyProduktuBySubjekt.TryGetValue(matches.FirstOrDefault(), out KodProduktuProSubjekt vazba))
                                {
                                    vazba = new KodProduktuProSubjekt(session)
                                    {
                                        Produkt = session.GetObjectByKey<Produkt>(matches.FirstOrDefault()),
                                        Subjekt = session.GetObjectByKey<Subjekt>(oidDodavatele)
                                    };
                                }
                                // These changes stay pending until dp.Save below.
                                vazba.Skladem = skladem;
                                vazba.Mnozstvi = mnozstvi;
                                vazba.Dostupnost = dostupnost;

                                if (detailedLogging)
                                    logMessage += $"V katalogu bylo aktualizováno zboží s kódem {kodProduktuSignal}{Environment.NewLine}";
                            }
                            else if (count > 1)
                            {
                                logMessage += $"V katalogu bylo nalezno {count}x zboží s kódem {kodProduktuSignal}{Environment.NewLine}";
                            }
                            else
                            {
                                logMessage += $"V katalogu nebylo nalezno zboží s kódem {kodProduktuSignal}{Environment.NewLine}";
                            }
                        }
                        else
                        {
                            logMessage += $"V katalogu dostupností nebyla nalezena dostupnost SIGNAL s kódem {tmpdostupnostSignal}{Environment.NewLine}";
                        }
                    }

                    // A single save covers the deletes, new links and updates; a false result is
                    // turned into an exception so the catch logs it.
                    if (!dp.Save())
                        throw dp.Exception ?? new Exception($"Nepodařilo se uložit data v prostoru pro aktualizaci zboží {kodProduktuSignal} z feed SIGNAL");
                }
                catch (Exception ex)
                {
                    // Because every exception is caught here, the method never throws to its
                    // caller, and the closing log below is still written.
                    SupervisorCore.LogException(ex);
                    #region Log
                    logMessage += "Nepodařila aktualizce dostupnosti pro zboží s kódem " + kodProduktuSignal + ex.ToStringAdv() + Environment.NewLine;
                    #endregion
                }
            }
            #region Log
            logMessage += $"Dokončena aktualizace zboží z feed SIGNAL v {DateTime.Now}{Environment.NewLine}";
            // The collected text goes out as one event whose title carries the finish time.
            SupervisorCore.LogEvent($"Aktualizace zboží z feed SIGNAL {DateTime.Now.ToString()}", logMessage);
            #endregion
        }


        private static string password = "<password>";
        private static string addressApi = string.Empty;
        private static string userName = "ftp-user-2";

        /// <summary>
        /// Maps one feed availability text to a DostupnostProduktu, an in-stock flag and a
        /// quantity. The supplier-specific mapping is tried first. Otherwise the text is read as
        /// starting with "1" (in stock, quantity 10), as exactly "0" (code "100", not in stock), or
        /// as a date. An unknown code leaves dostupnost null but still returns true.
        /// </summary>
        private static bool TryResolveKodProduktProSubjekt(Dictionary<string, DostupnostProduktu> dostupnosti, Dictionary<string, DostupnostProduktuProSubjekt> dostupnostiprosubjekt
                    , Subjekt subjekt, string dostupnostSignal, out DostupnostProduktu dostupnost
                    , out bool skladem, out double mnozstvi)
        {
            if (DostupnostProduktuProSubjekt.TryResolveKodProduktProSubjekt(dostupnostiprosubjekt, subjekt, dostupnostSignal, null, out dostupnost, out skladem, out mnozstvi))
                return true;

            // Null or empty input, a string too short for the substring, or a bad date throws here
            // and lands in the catch, which returns false with code "100".
            try
            {
                // Any text starting with 1 matches, for example "1" or "15".
                if (dostupnostSignal.Substring(0, 1) == "1")
                {
                    dostupnosti.TryGetValue("10", out dostupnost);
                    skladem = true;
                    mnozstvi = 10;
                }
                else if (dostupnostSignal == "0")
                {
                    dostupnosti.TryGetValue("100", out dostupnost);
                    skladem = false;
                    mnozstvi = 0;
                }
                else
                {
                    // The first two characters are skipped, and the rest must match yyyy.MM.dd
                    // exactly or ParseExact throws.
                    string datum = dostupnostSignal.Substring(2);
                    CultureInfo cenovaskupinakurz = CultureInfo.InvariantCulture;
                    DateTime datezbozi = DateTime.ParseExact(datum, "yyyy.MM.dd", cenovaskupinakurz);
                    DateTime denik = DateTime.Now;
                    // Counts whole days from today to the given date; past dates give negative
                    // counts and fall into the first band.
                    var intdatum = datezbozi.Date - denik.Date;
                    int pocetdni = intdatum.Days;
                    // The bands are half-open. For example, 15 days fails < 10 but passes < 28, so
                    // code "21" is used. A count of 90 or more days counts as not in stock.
                    if (pocetdni < 10)
                    {
                        dostupnosti.TryGetValue("10", out dostupnost);
                        skladem = true;
                        mnozstvi = 0;
                    }
                    else if (pocetdni < 28)
                    {
                        dostupnosti.TryGetValue("21", out dostupnost);
                        skladem = true;
                        mnozstvi = 0;
                    }
                    else if (pocetdni < 42)
                    {
                        dostupnosti.TryGetValue("35", out dostupnost);
                        skladem = true;
                        mnozstvi = 0;
                    }
                    else if (pocetdni < 56)
                    {
                        dostupnosti.TryGetValue("49", out dostupnost);
                        skladem = true;
                        mnozstvi = 0;
                    }
                    else if (pocetdni < 90)
                    {
                        dostupnosti.TryGetValue("75", out dostupnost);
                        skladem = true;
                        mnozstvi = 0;
                    }
                    else
                    {
                        dostupnosti.TryGetValue("100", out dostupnost);
                        skladem = false;
                        mnozstvi = 0;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                dostupnosti.TryGetValue("100", out dostupnost);
                skladem = false;
                mnozstvi = 0;
                return false;
            }
        }
    }
}
