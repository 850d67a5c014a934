/*
 * Runs Fastcentrik exports and order imports, either for all configured eshops or for one looked
 * up by OID, by opening a session and handing the eshop to a FastCentrikApiClient built on it. The
 * bulk methods loop over eshops of type Fastcentrik filtered by Exportovat or Importovat, and they
 * handle errors differently. The changed-products export collects failures and throws them
 * together at the end, the full and stock exports only log them, and the import also writes
 * results into an event log. Synchronous wrappers block on the async methods for callers that
 * cannot await. Single-eshop helpers share ExecuteWithClientAsync, which keeps the session open
 * until the action finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Komunikace;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Komunikace s Fastcentrikem přes API klienta.
    /// </summary>
    public static partial class KomunikaceSFastcentrikemV2
    {
        #region Synchronní obaly (výstupy ke skriptům)

        public static void ExportDoFastCentrinkuPouzeZmenenych()
        {
            // Blocks the calling thread until the export ends; an exception from the async method
            // reaches the caller wrapped in an AggregateException by Wait.
            Task.Run(async () => await ExportDoFastCentrinkuPouzeZmenenychAsync()).Wait();
        }

        /// <summary>
        /// Pro každý Fastcentrik eshop s povoleným exportem exportuje změněné produkty.
        /// </summary>
        public static async Task ExportDoFastCentrinkuPouzeZmenenychAsync()
        {
            // A failing eshop does not stop the remaining ones; errors are logged and rethrown
            // after all eshops have been processed.
            var chyby = new List<Exception>();
            // The outer catch handles failures outside the per-eshop loop, such as opening the
            // session or querying eshops, logs them and rethrows them.
            try
            {
                using (var s = SupervisorCore.GetSession())
                {
                    var eshops = s.Query<Eshop>()
                        .Where(x => x.Typ == EshopyEnum.Fastcentrik && x.Exportovat)
                        .ToList();
                    // All eshops share one session, so each client works with objects loaded from
                    // it.
                    foreach (var eshop in eshops)
                    {
                        try
                        {
                            var client = new FastCentrikApiClient(eshop, s);
                            await client.ExportZmenenychAsync();
                        }
                        catch (Exception ex)
                        {
                            SupervisorCore.LogException(ex);
                            chyby.Add(ex);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SupervisorCore.LogException(e);
                throw;
            }
            // Thrown outside the try block, so these errors are not logged a second time by the
            // outer catch.
            if (chyby.Count > 0)
            {
                throw new AggregateException(chyby);
            }
        }

        public static void ExportDoFastCentrinkuFull(int[] produkty)
        {
            Task.Run(async () => await ExportDoFastCentrinkuFullAsync(produkty)).Wait();
        }

        /// <summary>
        /// Pro každý Fastcentrik eshop s povoleným exportem provede úplný export (všech nebo zadaných produktů).
        /// </summary>
        public static async Task ExportDoFastCentrinkuFullAsync(int[] produkty)
        {
            try
            {
                using (var s = SupervisorCore.GetSession())
                {
                    var eshops = s.Query<Eshop>()
                        .Where(x => x.Typ == EshopyEnum.Fastcentrik && x.Exportovat)
                        .ToList();
                    // Unlike the changed-products export, failures here are only logged, and the
                    // method completes normally even if every eshop fails.
                    foreach (var eshop in eshops)
                    {
                        try
                        {
                            var client = new FastCentrikApiClient(eshop, s);
                            await client.ExportFullAsync(produkty);
                        }
                        catch (Exception ex)
                        {
                            SupervisorCore.LogException(ex);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SupervisorCore.LogException(e);
            }
        }

        public static void ExportDoFastCentrinkuProSubjekt(int subjekt, Eshop eshop)
        {
            Task.Run(async () => await ExportDoFastCentrinkuProSubjektAsync(subjekt, eshop)).Wait();
        }

        /// <summary>
        /// Exportuje ceníky na daný eshop.
        /// </summary>
        public static async Task ExportDoFastCentrinkuProSubjektAsync(int subjekt, Eshop eshop)
        {
            using (var s = SupervisorCore.GetSession())
            {
                // The passed eshop may belong to another session; loading it again by Oid gives
                // the client an object from the session it works with. With no try block here,
                // exceptions reach the caller.
                var eshopON = s.GetObjectByKey<Eshop>(eshop.Oid);
                var client = new FastCentrikApiClient(eshopON, s);
                await client.ExportCenikyAsync();
            }
        }

        #endregion

        #region Import objednávek

        /// <summary>
        /// Importuje objednávky ze všech aktivních FastCentrik eshopů s nastaveným Importovat=true
        /// </summary>
        public static async Task ImportObjednavekZFastcentrikuAsync()
        {
            // The wait window is closed in the finally block, so it also disappears when the
            // import fails.
            SupervisorCore.ShowWaitWindow("Probíhá import objednávek z eshopu");
            var log = $"Začátek importu v {DateTime.Now}{Environment.NewLine}{Environment.NewLine}";

            try
            {
                using (var session = SupervisorCore.GetSession())
                {
                    var eshops = session.Query<Eshop>()
                        .Where(x => x.Typ == EshopyEnum.Fastcentrik && x.Importovat)
                        .ToList();

                    foreach (var eshop in eshops)
                    {
                        try
                        {
                            var client = new FastCentrikApiClient(eshop, session);
                            // The result is written into the log as the number of orders imported
                            // for that eshop.
                            var result = await client.ImportObjednavkyAsync();
                            log += $"Eshop {eshop.Nazev}: Importováno {result} objednávek{Environment.NewLine}";
                        }
                        catch (Exception e)
                        {
                            // A failing eshop adds a line to the log, and the loop continues with
                            // the next one.
                            log += $"Chyba při importu z eshopu {eshop.Nazev}: {e.Message}{Environment.NewLine}";
                            SupervisorCore.LogException(e);
                        }
                    }
                }

                log += $"{Environment.NewLine}Konec importu v {DateTime.Now}";

                if (!string.IsNullOrEmpty(log))
                {
                    // The collected log is stored as one event after all eshops are done; an
                    // exception outside the loop skips this step and is only logged.
                    SupervisorCore.LogEvent("import z eshopu", log);
                }
            }
            catch (Exception err)
            {
                SupervisorCore.LogException(err);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Synchronní wrapper pro import objednávek
        /// </summary>
        public static void ImportObjednavekZFastcentriku()
        {
            Task.Run(async () => await ImportObjednavekZFastcentrikuAsync()).Wait();
        }

        #endregion

        #region Export dostupnosti zboží a skladových zásob

        /// <summary>
        /// Exportuje skladové zásoby na FastCentrik eshop s daným OID
        /// </summary>
        public static async Task ExportDostupnostiZboziDoFastcentrikuAsync(int eshopOid)
        {
            try
            {
                using (var session = SupervisorCore.GetSession())
                {
                    var eshop = session.GetObjectByKey<Eshop>(eshopOid);
                    // An unknown OID ends the method silently, unlike ExecuteWithClientAsync,
                    // which throws.
                    if (eshop == null)
                    {
                        return;
                    }

                    var client = new FastCentrikApiClient(eshop, session);
                    // Passes null as the product list, whereas AktualizujSkladProduktuAsync passes
                    // a one-item array with a single product OID.
                    await client.ExportSkladoveZasobyAsync(null);
                }
            }
            catch (Exception e)
            {
                SupervisorCore.LogException(e);
            }
        }

        /// <summary>
        /// Exportuje zůstatky skladu na FastCentrik eshop s daným OID
        /// </summary>
        public static async Task ExportZustatkuSkladuDoFastcentrinkuAsync(int eshopOid)
        {
            // Delegates entirely to the method above, so both names run the same export.
            await ExportDostupnostiZboziDoFastcentrikuAsync(eshopOid);
        }

        #endregion

        #region Pomocné metody


        /// <summary>
        /// Vytvoří FastCentrik API klienta pro daný eshop
        /// </summary>
        public static FastCentrikApiClient GetClient(Eshop eshop, Session session)
        {
            // The caller's session is passed on to the client; it is neither created nor disposed
            // here.
            if (eshop == null)
                throw new ArgumentNullException(nameof(eshop));
            if (session == null)
                throw new ArgumentNullException(nameof(session));

            return new FastCentrikApiClient(eshop, session);
        }

        /// <summary>
        /// Exportuje jeden produkt na FastCentrik
        /// </summary>
        public static async Task<bool> ExportJednohoProduktuAsync(int produktOid, int eshopOid)
        {
            // Nothing is caught here, so a missing eshop or a failing client call reaches the
            // caller.
            return await ExecuteWithClientAsync(eshopOid, async (client) =>
                await client.ExportProduktAsync(produktOid));
        }

        /// <summary>
        /// Aktualizuje skladovou zásobu pro jeden produkt
        /// </summary>
        public static async Task<bool> AktualizujSkladProduktuAsync(int produktOid, int eshopOid)
        {
            return await ExecuteWithClientAsync(eshopOid, async (client) =>
                await client.ExportSkladoveZasobyAsync(new[] { produktOid }));
        }

        /// <summary>
        /// Otestuje připojení k FastCentrik API
        /// </summary>
        public static async Task<bool> TestPripojeniAsync(int eshopOid)
        {
            try
            {
                // The catch turns any error, including the InvalidOperationException for an
                // unknown eshop, into false after logging it.
                return await ExecuteWithClientAsync(eshopOid, async (client) =>
                    await client.AuthenticateAsync());
            }
            catch (Exception e)
            {
                SupervisorCore.LogException(e);
                return false;
            }
        }

        /// <summary>
        /// Vykoná akci s FastCentrik klientem pro daný eshop
        /// </summary>
        private static async Task<T> ExecuteWithClientAsync<T>(int eshopOid, Func<FastCentrikApiClient, Task<T>> action)
        {
            // The action is awaited inside the using block, so the session stays open until the
            // action has completed and is disposed only afterwards.
            using (var session = SupervisorCore.GetSession())
            {
                var eshop = session.GetObjectByKey<Eshop>(eshopOid);
                if (eshop == null)
                {
                    throw new InvalidOperationException($"Eshop s OID {eshopOid} nebyl nalezen");
                }

                var client = new FastCentrikApiClient(eshop, session);
                return await action(client);
            }
        }

        #endregion
    }
}
