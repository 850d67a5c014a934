/*
 * Pulls product and order data from the Upgates API into local records, using the first Eshop row
 * of type Upgates that is flagged for import as the source of the API token, user name and
 * address. Both methods check these settings in a short-lived session, log an event and return
 * early if any of them is empty, then page through the API starting from page 1 to learn the page
 * count. Product data is written page by page into products that already exist, while orders are
 * first gathered from every page and then matched to local orders in one session before
 * ObjednavkaDoslaValidace.HromadneOdbaveniObjednavek runs.
 */
using Torravio.Framework;
using Torravio.WMS;
using Alvilia.Komunikace.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Alvilia.Komunikace.Core.UpgatesEshopAPI.UpgatesEshopProductsAPI;

namespace Alvilia.Aplikace;

public static partial class KomunikaceUpgatesEshop
{
    /// <summary>
    /// Updates existing products only; codes absent locally are skipped, and failures of single
    /// products are collected in the log text rather than stopping the run.
    /// </summary>
    public static async Task ImportAktualizaceProduktu()
    {
        var log = "Začátek importu v " + DateTime.Now + Environment.NewLine + Environment.NewLine;
        var apiUserName = string.Empty;
        var token = string.Empty;
        var apiAddress = string.Empty;
        var datumPoslednihoImportuNox = DateTime.Today;
        SortedSet<string> existujiciKodyProduktu = [];
        using (var session = new DatovyProstor<ObjednavkaDosla>())
        {
            // When no Upgates eshop is flagged for import, the three checks are skipped and the
            // initial empty strings are what reaches the API constructor.
            if (session.Query<Eshop>().Any(x => x.Typ == EshopyEnum.Upgates && x.Importovat) is true)
            {
                var eshopSettings = session.Query<Eshop>()
                                           .Where(x => x.Typ == EshopyEnum.Upgates && x.Importovat)
                                           .FirstOrDefault();

                apiUserName = eshopSettings?.ApiUserName;
                token = eshopSettings?.Token;
                apiAddress = eshopSettings?.APIUrlImport;
                datumPoslednihoImportuNox = eshopSettings is not null ? eshopSettings.DatumPoslednihoImportu ?? datumPoslednihoImportuNox : datumPoslednihoImportuNox;
                if (string.IsNullOrEmpty(token))
                {
                    SupervisorCore.LogEvent("Aktualizace produktů z Upgates API se nezdařil", "Nevyplněn API token pro import z Upgates API");
                    return;
                }

                if (string.IsNullOrEmpty(apiUserName))
                {
                    SupervisorCore.LogEvent("Aktualizace produktů z Upgates API se nezdařil", "Nevyplněn API username pro import z Upgates API");
                    return;
                }

                if (string.IsNullOrEmpty(apiAddress))
                {
                    SupervisorCore.LogEvent("Aktualizace produktů z Upgates API se nezdařil", "Nevyplněn API addresa pro import z Upgates API");
                    return;
                }

            }

            existujiciKodyProduktu = new SortedSet<string>(session.Query<Produkt>().Where(x => x.Kod != null).Select(x => x.Kod).ToArray().Distinct());
        }

        using UpgatesEshopAPI api = new UpgatesEshopAPI(token,
                                                        apiUserName,
                                                        apiAddress);

        // Page 1 is fetched before the loop to read NumberOfPages, and the loop reuses this
        // response for i = 1 instead of fetching it twice.
        var allProducts = await api.GetProductsAsync(1);
        for (var i = 1; i <= allProducts.NumberOfPages; i++)
        {
            if (i > 1)
            {
                allProducts = await api.GetProductsAsync(i);
            }

            // Each page gets its own session, which is saved at the end of that page, so pages
            // processed earlier stay saved if a later page fails.
            using var session = new DatovyProstor<Produkt>();
            // The country with code "pl" is matched case-insensitively and reused for every Polish
            // localization on this page.
            var polsko = session.Query<Zeme>().FirstOrDefault(x => x.Kod.ToLower() == "pl");
            foreach (var product in allProducts.Products)
            {
                try
                {
                    // Mute is paired with Talk in the finally block, so Talk also runs for skipped
                    // products (continue) and for products that throw.
                    SupervisorCore.Mute();
                    // Products are matched on Kod equal to the Upgates product Code; the first
                    // match is used.
                    var existujeProdukt = session.Query<Produkt>().FirstOrDefault(x => x.Kod == product.Code);

                    if (existujeProdukt != null)
                    {
                        existujeProdukt.EAN = product.Ean;
                        existujeProdukt.KodDodavatele = product.Metas.FirstOrDefault(x => x.Key == "custom_key_1")?.Value.SubstringEx(100);
                        // The Czech title becomes the name, with a fixed placeholder when no "cs"
                        // description exists.
                        existujeProdukt.Nazev = product.Descriptions.FirstOrDefault(x => x.Language == "cs")?.Title ?? "Neznámý název produktu IMPORT UPGATES";
                        var polskyNazev = product.Descriptions.FirstOrDefault(x => x.Language == "pl")?.Title;
                        if (polskyNazev is not null)
                        {
                            // An existing Polish localization is updated in place, so repeated
                            // imports do not add duplicate rows for the same country.
                            var existujiciLokalizace = existujeProdukt.Lokalizace.FirstOrDefault(x => x.Zeme == polsko);
                            if (existujiciLokalizace is not null)
                            {
                                existujiciLokalizace.Nazev = polskyNazev;
                            }
                            else
                            {
                                existujeProdukt.Lokalizace.Add(new LokalizaceProduktu(existujeProdukt.Session) { Zeme = polsko, Nazev = polskyNazev });
                            }
                        }
                        var jedn = product.Descriptions.FirstOrDefault(x => x.Language == "cs")?.Unit;
                        if (jedn is not null)
                        {
                            // If the Czech unit code has no matching Jednotka, the product falls
                            // back to the Jednotka stored under key 1; when the description has no
                            // unit at all, the current unit is kept.
                            var jednotka = session.Query<Jednotka>().Where(x => x.Kod == jedn).FirstOrDefault();
                            if (jednotka is not null)
                            {
                                existujeProdukt.Jednotka = jednotka;
                            }
                            else
                            {
                                existujeProdukt.Jednotka = existujeProdukt.Session.GetObjectByKey<Jednotka>(1);
                            }

                        }
                    }
                    else
                    {
                        continue;
                    }

                    existujeProdukt.CiziOid = product.ProductId;
                    existujeProdukt.JePlatny = product.ActiveYn;
                    // Weight is divided by 1000 and null becomes 0, e.g. 2500 gives 2.5 and a
                    // missing weight gives 0.
                    existujeProdukt.VahaKg = product.Weight / 1000d ?? 0;
                    existujeProdukt.Url = product.AdminUrl;
                    // Only the first image that has a URL is used; the others are ignored.
                    var imageUrl = product.Images.FirstOrDefault(x => x.Url != null)?.Url;

                    if (imageUrl is not null)
                    {
                        var fotogalerie = existujeProdukt.DejFotogalerii();
                        if (fotogalerie is not null)
                        {
                            // The first file in the product's gallery holds the main image: it is
                            // uploaded when missing and re-uploaded only when its current URL
                            // differs from the API URL, which avoids a download on every run.
                            var soubor = fotogalerie.Soubory.FirstOrDefault()?.Soubor;

                            if (soubor is null)
                            {
                                soubor = await DokumentyHelperCore.Implementace.NahrejSouborDoSlozky(imageUrl.ToString(), fotogalerie);
                            }
                            else
                            {
                                if (soubor.UrlAktualniVerze != imageUrl.ToString())
                                {
                                    await DokumentyHelperCore.Implementace.PrehrejSoubor(soubor, imageUrl.ToString());
                                }
                            }
                            existujeProdukt.GUID.Obrazek = soubor;
                        }
                    }

                }
                catch (Exception)
                {
                    log += "Nepodařil se import zboží " + product.Code + Environment.NewLine;
                    // The failing product code is appended to the log and the import carries on
                    // with the next product; the log is passed to LogEvent at the end.
                    continue;
                }
                finally
                {
                    SupervisorCore.Talk();
                }
            }

            // A failed save is logged and rethrown, which ends the import before the remaining
            // pages and before the final summary event.
            if (!session.Save())
            {
                SupervisorCore.LogException(session.Exception);
                throw session.Exception;
            }
        }

        // The summary lists the codes of products that failed, or only the start time when none
        // failed.
        SupervisorCore.LogEvent("Dokončen import katalogu zboží z API Upgates", log);

    }

    /// <summary>
    /// Refreshes the status of local orders from Upgates orders that the API returns for the given
    /// start date and state text.
    /// </summary>
    public static async Task ImportAktualizaceStavuObjednavek()
    {
        var apiUserName = string.Empty;
        var token = string.Empty;
        var apiAddress = string.Empty;
        var objednavkaStav = "K vyfakturovani";
        var objednavkyOd = new DateTime(2025, 06, 01);
        using (var session = new DatovyProstor<ObjednavkaDosla>())
        {
            if (session.Query<Eshop>().Any(x => x.Typ == EshopyEnum.Upgates && x.Importovat) is true)
            {
                var nynjejsiCas = DateTime.Now;
                var eshopSettings = session.Query<Eshop>()
                                           .Where(x => x.Typ == EshopyEnum.Upgates && x.Importovat)
                                           .FirstOrDefault();

                apiUserName = eshopSettings?.ApiUserName;
                token = eshopSettings?.Token;
                apiAddress = eshopSettings?.APIUrlImport;

                if (string.IsNullOrEmpty(token))
                {
                    SupervisorCore.LogEvent("Aktualizace stavu objednávek z Upgates API se nezdařil", "Nevyplněn API token pro import z Upgates API");
                    return;
                }

                if (string.IsNullOrEmpty(apiUserName))
                {
                    SupervisorCore.LogEvent("Aktualizace stavu objednávek z Upgates API se nezdařil", "Nevyplněn API username pro import z Upgates API");
                    return;
                }

                if (string.IsNullOrEmpty(apiAddress))
                {
                    SupervisorCore.LogEvent("Aktualizace stavu objednávek z Upgates API se nezdařil", "Nevyplněn API addresa pro import z Upgates API");
                    return;
                }

                using UpgatesEshopAPI api = new(token,
                                                apiUserName,
                                                apiAddress);
                List<Alvilia.Komunikace.Core.UpgatesEshopAPI.Orders.Order> requestedOrders = [];

                // Every page is read into requestedOrders before any database lookup, so the
                // matching below works on the full set.
                var objednavky = await api.GetToInvoicingdOrdersAsync(objednavkyOd, objednavkaStav);
                var numberOfPages = objednavky.NumberOfPages;
                for (var i = 1; i <= numberOfPages; i++)
                {
                    if (i > 1)
                    {
                        objednavky = await api.GetToInvoicingdOrdersAsync(objednavkyOd, objednavkaStav, i);
                    }

                    requestedOrders.AddRange(objednavky.Orders);
                }

                var aktualniObjednavky = new List<ObjednavkaDosla>();

                // Order numbers are queried in batches of 2000, which keeps each Contains
                // condition to a bounded list of values.
                foreach (var orderNumbers in requestedOrders.Select(x => x.OrderNumber).EnumerateInBatches(2000))
                {
                    var orders = session.Query<ObjednavkaDosla>().Where(x => orderNumbers.Contains(x.HS_Obj)).ToList();
                    orders.ForEach(aktualniObjednavky.Add);
                }

                // ToDictionary throws if two matched local orders share the same HS_Obj, so order
                // numbers are expected to be unique.
                var aktualniObjDict = aktualniObjednavky.ToDictionary(x => x.HS_Obj);

                foreach (var requestedOrder in requestedOrders)
                {
                    // Orders are refreshed one at a time in the same session, with the lookup
                    // dictionary and session passed to each call.
                    await requestedOrder.RefreshStatus(aktualniObjDict, session);
                }

            }
        }

        // Runs after the session is closed; an early return for missing settings skips it, but it
        // still runs when no Upgates eshop is flagged for import.
        ObjednavkaDoslaValidace.HromadneOdbaveniObjednavek();
    }
}
