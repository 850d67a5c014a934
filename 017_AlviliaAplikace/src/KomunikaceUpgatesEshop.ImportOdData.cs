/*
 * Pulls orders and product updates from the Upgates e-shop API for the first Upgates e-shop record
 * marked for import. Each run starts from a given date or, when none is given, from the timestamp
 * saved after the last fully successful run. Both methods share one shape: they check that an
 * importing e-shop exists, read its token, username and URL, and log and stop if any is empty.
 * They then fetch page 1 to learn the page count and fetch the remaining pages one by one. The
 * run's start time is saved back on the e-shop only when every counted item imports successfully,
 * so a failed run is retried from the same point.
 */
using Torravio.Framework;
using Alvilia.Komunikace.Core;
using static Alvilia.Komunikace.Core.UpgatesEshopAPI.Orders;
using static Alvilia.Komunikace.Core.UpgatesEshopAPI.UpgatesEshopProductsAPI;

namespace Alvilia.Aplikace
{
    public static partial class KomunikaceUpgatesEshop
    {
        /// <summary>
        /// An explicit odData wins over the stored DatumPoslednihoImportu; with neither, the window
        /// starts at today's midnight.
        /// </summary>
        public static async Task ImportObjednavekUpgatesFromDate(DateTime? odData = null!)
        {
            var u = odData ?? DateTime.Today;
            using var session = SupervisorCore.GetSession();
            if (!session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Upgates && x.Importovat).Any()) return;
            // Captured before any API call, so the next run starts from this run's start and
            // overlaps with it instead of missing orders created while pages were being read.
            DateTime DatumImportu = DateTime.Now;
            var eshop = session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Upgates && x.Importovat).FirstOrDefault();
            var username = eshop?.ApiUserName;
            var token = eshop?.Token;
            var url = eshop?.APIUrlImport;
            if (odData is null && eshop?.DatumPoslednihoImportu != null) u = eshop.DatumPoslednihoImportu.Value;
            if (string.IsNullOrEmpty(token))
            {
                SupervisorCore.LogEvent("Import objednávek z Upgates API se nezdařil", "Nevyplněn API token pro import z Upgates API", LogSeverityEnum.Information);
                return;
            }
            if (string.IsNullOrEmpty(username))
            {
                SupervisorCore.LogEvent("Import objednávek z Upgates API se nezdařil", "Nevyplněn API username pro import z Upgates API", LogSeverityEnum.Information);
                return;
            }
            if (string.IsNullOrEmpty(url))
            {
                SupervisorCore.LogEvent("Import objednávek z Upgates API se nezdařil", "Nevyplněn API addresa pro import z Upgates API", LogSeverityEnum.Information);
                return;
            }
            using var api = new UpgatesEshopAPI(token, username, url);
            var list = await api.GetUnconfirmedOrdersAsync(u);
            var totalPages = list.NumberOfPages;
            var uspech = true;
            // Page 1 is already loaded so that NumberOfPages can be read; if it is 0 the loop is
            // skipped, uspech stays true and the timestamp still advances.
            for (var pageNumber = 1; pageNumber <= totalPages; pageNumber++)
            {
                if (pageNumber > 1)
                {
                    list = await api.GetUnconfirmedOrdersAsync(u, pageNumber);
                }

                // Orders whose StatusId is 0 or null are skipped and do not affect uspech.
                foreach (var objednavka in list.Orders.Where(x => x.StatusId is not 0 and not null))
                {
                    DateTime d = UpgatesEshopAPI.Iso8601ToDateTime(objednavka.CreationTime);

                    var datumObjednavky = d.Date;
                    // Status-2 orders are imported only when created in 2023, with a different
                    // flag set. Their result is ignored, so they never block the timestamp update.
                    if (objednavka.StatusId is 2)
                    {
                        if (datumObjednavky.Year == 2023)
                            await ImportObjednavkaUpgates(objednavka, false, true, false, false);
                    }
                    else
                    {
                        // The non-short-circuit & still imports every later order after a failure
                        // while keeping uspech false; for example, results true, false, true leave
                        // it false.
                        uspech = uspech & await ImportObjednavkaUpgates(objednavka, false, false, false, false);
                    }
                }
            }

            if (uspech)
            {
                eshop.DatumPoslednihoImportu = DatumImportu;
                eshop.Save();
            }
        }

        /// <summary>
        /// Follows the same flow as the order import, but reads and writes
        /// DatumPoslednihoImportuKatalogu and imports every product on each page without any status
        /// filter.
        /// </summary>
        public static async Task ImportProduktuUpgatesFromDate(DateTime? odData = null!)
        {
            DateTime u = odData ?? DateTime.Today;
            using var session = SupervisorCore.GetSession();
            if (!session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Upgates && x.Importovat).Any()) return;
            DateTime DatumAktualizaceCeniku = DateTime.Now;
            var eshop = session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Upgates && x.Importovat).FirstOrDefault();
            var username = eshop?.ApiUserName;
            var token = eshop?.Token;
            var url = eshop?.APIUrlImport;
            if (odData is null && eshop?.DatumPoslednihoImportuKatalogu != null) u = eshop.DatumPoslednihoImportuKatalogu.Value;
            if (string.IsNullOrEmpty(token))
            {
                SupervisorCore.LogEvent("Import produktu z Upgates API se nezdařil", "Nevyplněn API token pro import z Upgates API", LogSeverityEnum.Information);
                return;
            }
            if (string.IsNullOrEmpty(username))
            {
                SupervisorCore.LogEvent("Import produktu z Upgates API se nezdařil", "Nevyplněn API username pro import z Upgates API", LogSeverityEnum.Information);
                return;
            }
            if (string.IsNullOrEmpty(url))
            {
                SupervisorCore.LogEvent("Import produktu z Upgates API se nezdařil", "Nevyplněn API addresa pro import z Upgates API", LogSeverityEnum.Information);
                return;
            }

            using var api = new UpgatesEshopAPI(token, username, url);
            var aktualizaceProduktu = await api.GetProductsAsyncFromDate(u);
            var totalPages = aktualizaceProduktu.NumberOfPages;
            var uspech = true;
            for (var pageNumber = 1; pageNumber <= totalPages; pageNumber++)
            {
                if (pageNumber > 1)
                {
                    aktualizaceProduktu = await api.GetProductsAsyncFromDate(u, pageNumber);
                }

                foreach (var product in aktualizaceProduktu.Products)
                {
                    // The & keeps importing after a failed product, and a single failure leaves
                    // the catalogue timestamp unchanged.
                    uspech = uspech & await ImportAktualizaceProduktuUpgates(product);
                }
            }

            if (uspech)
            {
                eshop.DatumPoslednihoImportuKatalogu = DatumAktualizaceCeniku;
                eshop.Save();
                // Completion is logged only on full success; a failed run logs nothing at this
                // point.
                SupervisorCore.LogEvent("Dokončen import katalogu zboží z API Upgates", "", LogSeverityEnum.Information);
            }
        }

    }
}
