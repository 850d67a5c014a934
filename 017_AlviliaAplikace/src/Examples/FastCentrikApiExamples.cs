/*
 * Runnable samples that look up Eshop records of type EshopyEnum.Fastcentrik in an XPO session and
 * drive a FastCentrikApiClient for each one: a full export, a changed-product and stock export, an
 * order import, single-product and selected-product exports, a price-list export and a connection
 * test. Each sample with a body gets a Session from SupervisorCore inside a using block and builds
 * its clients on that session, so the session stays open until every awaited client call has
 * finished. Export samples select eshops by their Exportovat flag and the order import selects by
 * Importovat. The connection test and the hybrid sample take any eshop of that type. Samples that
 * loop over several eshops wrap each eshop in its own try/catch, so one failing eshop is reported
 * and the loop moves on to the next.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;
using Alvilia.Aplikace;

namespace Alvilia.Aplikace.Examples
{
    /// <summary>
    /// Ukázky použití FastCentrik REST API
    /// </summary>
    public static class FastCentrikApiExamples
    {
        /// <summary>
        /// Ukázka 1: Úvodní export (migrace z FTP na API)
        /// </summary>
        public static async Task UvodniExportAsync()
        {
            using (Session session = SupervisorCore.GetSession())
            {
                // FirstOrDefault takes only the first exporting eshop. If several are configured,
                // the others are skipped here, unlike the daily sync, which loops over all of
                // them.
                Eshop eshop = session.Query<Eshop>()
                    .FirstOrDefault(x => x.Typ == EshopyEnum.Fastcentrik && x.Exportovat);

                if (eshop == null)
                {
                    Console.WriteLine("Žádný FastCentrik eshop nenalezen");
                    return;
                }

                // The client gets both the eshop and the open session, so it works against the
                // same unit of data as the queries above.
                FastCentrikApiClient client = new FastCentrikApiClient(eshop, session);

                // Test připojení
                if (!await client.AuthenticateAsync())
                {
                    Console.WriteLine("Nepodařilo se připojit k API");
                    return;
                }

                // This line is reached only when AuthenticateAsync returned true, so the full
                // export below never runs without a confirmed connection.
                Console.WriteLine("✅ Připojení úspěšné");

                // Úvodní export - všechny produkty
                if (await client.ExportFullAsync())
                {
                    Console.WriteLine("✅ Export dokončen úspěšně");
                }
                else
                {
                    // A false result from ExportFullAsync is reported as a partial failure. The
                    // method still returns normally and throws nothing to its caller.
                    Console.WriteLine("⚠️ Export dokončen s chybami");
                }
            }
        }

        /// <summary>
        /// Ukázka 2: Denní synchronizace (změněné produkty + skladové zásoby)
        /// </summary>
        public static async Task DenniSynchronizaceAsync()
        {
            // DateTime.Now stamps the start and end lines in local time, which lets a scheduled
            // run be matched with its log entries.
            Console.WriteLine($"[{DateTime.Now}] Spouštím denní synchronizaci...");

            using (Session session = SupervisorCore.GetSession())
            {
                // Najdi všechny FastCentrik eshopy s povoleným exportem
                var eshopy = session.Query<Eshop>()
                    .Where(x => x.Typ == EshopyEnum.Fastcentrik && x.Exportovat);

                // Each eshop gets its own try/catch, so an exception on one eshop does not stop
                // the sync of the next one.
                foreach (var eshop in eshopy)
                {
                    try
                    {
                        Console.WriteLine($"Eshop: {eshop.Nazev}");

                        FastCentrikApiClient client = new FastCentrikApiClient(eshop, session);

                        // 1. Export změněných produktů
                        if (await client.ExportZmenenychAsync())
                        {
                            // The two steps are independent. A false result from the
                            // changed-product export does not skip the stock update; only an
                            // exception ends the work for this eshop.
                            Console.WriteLine("  ✅ Export změn dokončen");
                        }

                        // 2. Aktualizace všech skladových zásob
                        if (await client.ExportSkladoveZasobyAsync())
                        {
                            Console.WriteLine("  ✅ Sklady aktualizovány");
                        }
                    }
                    catch (Exception ex)
                    {
                        // The short message goes to the console and the full exception goes to
                        // SupervisorCore's log, so the details survive when nobody is watching the
                        // console.
                        Console.WriteLine($"  ❌ Chyba: {ex.Message}");
                        SupervisorCore.LogException(ex);
                    }
                }
            }

            Console.WriteLine($"[{DateTime.Now}] Synchronizace dokončena");
        }

        /// <summary>
        /// Ukázka 3: Import nových objednávek
        /// </summary>
        public static async Task ImportNovychObjednavekAsync()
        {
            Console.WriteLine($"[{DateTime.Now}] Spouštím import objednávek...");

            using (Session session = SupervisorCore.GetSession())
            {
                var eshopy = session.Query<Eshop>()
                    .Where(x => x.Typ == EshopyEnum.Fastcentrik && x.Importovat);

                // The order import selects eshops by Importovat rather than Exportovat, so an
                // eshop can receive exports without orders being pulled from it, and the other way
                // round.
                foreach (var eshop in eshopy)
                {
                    try
                    {
                        Console.WriteLine($"Eshop: {eshop.Nazev}");

                        FastCentrikApiClient client = new FastCentrikApiClient(eshop, session);
                        // pocet is the count returned by the client. Zero, or any value below one,
                        // falls into the "no new orders" branch.
                        int pocet = await client.ImportObjednavkyAsync();

                        if (pocet > 0)
                            Console.WriteLine($"  ✅ Importováno {pocet} objednávek");
                        else
                            Console.WriteLine($"  ℹ️ Žádné nové objednávky");
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"  ❌ Chyba: {ex.Message}");
                        SupervisorCore.LogException(ex);
                    }
                }
            }

            Console.WriteLine($"[{DateTime.Now}] Import dokončen");
        }

        /// <summary>
        /// Ukázka 4: Real-time synchronizace při změně produktu
        /// </summary>
        public static async Task RealTimeAktualizaceProduktuAsync(int produktOid)
        {
            using (Session session = SupervisorCore.GetSession())
            {
                // GetObjectByKey looks the product up by Oid. An unknown Oid gives null and the
                // method returns silently.
                Produkt produkt = session.GetObjectByKey<Produkt>(produktOid);
                if (produkt == null)
                    return;

                // Najdi všechny eshopy kde je produkt nakonfigurován
                var kodyEshop = session.Query<KodProduktuEshop>()
                    .Where(x => x.Produkt.Oid == produktOid &&
                               x.Exportovat &&
                               x.Eshop.Typ == EshopyEnum.Fastcentrik)
                    .Select(x => x.Eshop)
                    .ToList();

                // kodyEshop holds the Eshop of each KodProduktuEshop row where this product's own
                // Exportovat flag is set. The eshop's general Exportovat flag is not checked here.
                foreach (var eshop in kodyEshop)
                {
                    try
                    {
                        FastCentrikApiClient client = new FastCentrikApiClient(eshop, session);

                        // Export produktu
                        if (await client.ExportProduktAsync(produktOid))
                        {
                            Console.WriteLine($"✅ Produkt {produkt.Nazev} aktualizován na {eshop.Nazev}");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors in this sample are only logged and nothing is written to the
                        // console, so a failed single-product update is visible only in the log.
                        SupervisorCore.LogException(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Ukázka 5: Aktualizace skladových zásob po příjemce
        /// </summary>
        public static async Task AktualizujSkladyPoPrijemceAsync(int[] produktyOids)
        {
            // A null or empty array returns before any session is opened, with no output.
            if (produktyOids == null || !produktyOids.Any())
                return;

            using (Session session = SupervisorCore.GetSession())
            {
                var eshopy = session.Query<Eshop>()
                    .Where(x => x.Typ == EshopyEnum.Fastcentrik && x.Exportovat);

                foreach (var eshop in eshopy)
                {
                    try
                    {
                        FastCentrikApiClient client = new FastCentrikApiClient(eshop, session);

                        // Aktualizuj pouze sklady pro vybrané produkty
                        if (await client.ExportSkladoveZasobyAsync(produktyOids))
                        {
                            // The overload that takes ids limits the stock update to these
                            // products. The count printed is the length of the array that was
                            // passed in.
                            Console.WriteLine($"✅ Sklady aktualizovány na {eshop.Nazev} ({produktyOids.Length} produktů)");
                        }
                    }
                    catch (Exception ex)
                    {
                        SupervisorCore.LogException(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Ukázka 6: Hromadný export vybraných produktů
        /// </summary>
        public static async Task ExportVybranychProduktuAsync(int[] produktyOids)
        {
            // Unlike the stock sample, an empty or null selection is reported on the console
            // before returning.
            if (produktyOids == null || !produktyOids.Any())
            {
                Console.WriteLine("Nebyly vybrány žádné produkty");
                return;
            }

            using (Session session = SupervisorCore.GetSession())
            {
                Eshop eshop = session.Query<Eshop>()
                    .FirstOrDefault(x => x.Typ == EshopyEnum.Fastcentrik && x.Exportovat);

                if (eshop == null)
                {
                    Console.WriteLine("FastCentrik eshop není nakonfigurován");
                    return;
                }

                FastCentrikApiClient client = new FastCentrikApiClient(eshop, session);

                // Export vybraných produktů
                if (await client.ExportProduktyAsync(produktyOids, zobrazitZdi: true))
                {
                    // The number shown is the number of ids requested; for example, five ids print
                    // 5 whatever the client did with each product.
                    Console.WriteLine($"✅ Exportováno {produktyOids.Length} produktů");
                }
                else
                {
                    Console.WriteLine("⚠️ Export dokončen s chybami");
                }
            }
        }

        /// <summary>
        /// Ukázka 7: Test připojení a API funkcionality
        /// </summary>
        public static async Task TestPripojeniAsync()
        {
            Console.WriteLine("=== TEST PŘIPOJENÍ K FASTCENTRIK API ===");
            Console.WriteLine();

            using (Session session = SupervisorCore.GetSession())
            {
                // ToList loads the eshops once, so Any and the loop work on the same in-memory
                // list. No export or import flag is applied, so every eshop of this type is
                // tested.
                var eshopy = session.Query<Eshop>()
                    .Where(x => x.Typ == EshopyEnum.Fastcentrik)
                    .ToList();

                if (!eshopy.Any())
                {
                    Console.WriteLine("❌ Žádný FastCentrik eshop nenalezen v databázi");
                    return;
                }

                foreach (var eshop in eshopy)
                {
                    Console.WriteLine($"Eshop: {eshop.Nazev}");
                    Console.WriteLine($"  URL: {eshop.APIUrlExport}");
                    Console.WriteLine($"  Username: {eshop.FTPServerUserName}");

                    try
                    {
                        FastCentrikApiClient client = new FastCentrikApiClient(eshop, session);

                        // Test 1: Autentizace
                        if (await client.AuthenticateAsync())
                        {
                            Console.WriteLine("  ✅ Autentizace úspěšná");

                            // Test 2: Export produktů (prázdný seznam = test dostupnosti)
                            await client.ExportProduktyAsync(new int[] { }, zobrazitZdi: false);
                            // This line is reached when the export with an empty id array returned
                            // without throwing. Its bool result is not checked, so only the
                            // absence of an exception counts as success.
                            Console.WriteLine("  ✅ Export API dostupné");

                            // Test 3: Import objednávek
                            int pocetObjednavek = await client.ImportObjednavkyAsync();
                            // The import test is a real import call, so any new orders it finds
                            // are processed like in the import sample, and their count is shown.
                            Console.WriteLine($"  ✅ Import API dostupné ({pocetObjednavek} objednávek)");
                        }
                        else
                        {
                            Console.WriteLine("  ❌ Autentizace selhala");
                            Console.WriteLine("     Zkontroluj username a password");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Here exceptions go only to the console, without
                        // SupervisorCore.LogException, which suits an interactive test run.
                        Console.WriteLine($"  ❌ Chyba: {ex.Message}");
                    }

                    Console.WriteLine();
                }
            }

            Console.WriteLine("=== KONEC TESTU ===");
        }

        /// <summary>
        /// Ukázka integrace do WinForm aplikace
        /// </summary>
        public static void PrikladProWinForms()
        {
        }

        /// <summary>
        /// Ukázka integrace s cenovým seznamem
        /// </summary>
        public static async Task AktualizujCenyAsync(int cenikOid)
        {
            using (Session session = SupervisorCore.GetSession())
            {
                // An unknown price-list Oid gives null and ends the method with no output.
                Cenik cenik = session.GetObjectByKey<Cenik>(cenikOid);
                if (cenik == null)
                    return;

                // Najdi všechny produkty v ceníku
                var produktyOids = session.Query<CenaProduktu>()
                    .Where(x => x.CenikNaObdobi.Cenik.Oid == cenikOid)
                    .Select(x => x.Produkt.Oid)
                    .Distinct()
                    .ToArray();

                // The ids come from the price rows of every period of this price list, and
                // Distinct collapses repeats. For example, rows for product 12 in two periods give
                // a single 12.
                if (!produktyOids.Any())
                {
                    Console.WriteLine("Žádné produkty k aktualizaci");
                    return;
                }

                Console.WriteLine($"Aktualizuji ceny pro {produktyOids.Length} produktů...");

                // Aktualizuj na všech FastCentrik eshopech
                var eshopy = session.Query<Eshop>()
                    .Where(x => x.Typ == EshopyEnum.Fastcentrik && x.Exportovat);

                foreach (var eshop in eshopy)
                {
                    try
                    {
                        FastCentrikApiClient client = new FastCentrikApiClient(eshop, session);

                        // Export cen (export produktů)
                        if (await client.ExportProduktyAsync(produktyOids, zobrazitZdi: false))
                        {
                            // Prices have no call of their own here; they are sent through the
                            // general product export with zobrazitZdi set to false.
                            Console.WriteLine($"✅ Ceny aktualizovány na {eshop.Nazev}");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures in this loop are only printed with the eshop name and are not
                        // passed to SupervisorCore.LogException.
                        Console.WriteLine($"❌ Chyba na {eshop.Nazev}: {ex.Message}");
                    }
                }
            }
        }

        /// <summary>
        /// Ukázka hybridního přístupu (XML export + REST API)
        /// </summary>
        public static async Task HybridniPristupAsync()
        {
            using (Session session = SupervisorCore.GetSession())
            {
                // This query has no Exportovat filter, so the first eshop of this type is used
                // even if its export flag is off.
                Eshop eshop = session.Query<Eshop>()
                    .FirstOrDefault(x => x.Typ == EshopyEnum.Fastcentrik);

                if (eshop == null)
                    return;

                Console.WriteLine("Fáze 1: Initial import (XML)...");
                // The XML export for this eshop's Oid is awaited to completion before the REST
                // client is created, so the changed-product export runs only after it.
                await KomunikaceSFastcentrikem.ExportDoFastCentrinku(null, 0, true, true, eshop.Oid);

                Console.WriteLine("Fáze 2: Denní synchronizace (REST API)...");
                FastCentrikApiClient client = new FastCentrikApiClient(eshop, session);
                await client.ExportZmenenychAsync();

                Console.WriteLine("Fáze 3: Real-time aktualizace (REST API)...");
            }
        }
    }
}
