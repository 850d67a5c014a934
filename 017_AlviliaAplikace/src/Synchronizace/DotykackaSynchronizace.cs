/*
 * Keeps a local product catalogue and sales documents in step with a remote point-of-sale service
 * reached through DotykackaApiClient. Products and categories go out: a local record's Oid, as an
 * invariant string, becomes the remote ExternalId, and the remote numeric Id comes back into the
 * local CiziOid. Completed receipts come in: each one becomes a DodaciList of type Prodejka, with
 * movement lines, VAT rows and payments, linked by CiziOid to the remote order id. Every public
 * entry point reads the newest "dotypos" IntegrationConnection, decrypts its refresh token, builds
 * an ApiConfiguration and opens its own client and DatovyProstor. Categories are pushed before
 * products so that products can carry remote category ids, and receipt import relies on product
 * CiziOid values written by the product passes.
 */
using Torravio.Framework;
using Torravio.Model;
using Dotykacka;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;
using static Alvilia.Komunikace.API;
using Alvilia.Komunikace.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace Alvilia.Aplikace.Synchronizace;

/// <summary>
/// Stateless apart from the read-only payment-type table. Each public method opens and disposes its
/// own data space and API client, so calls do not share session state.
/// </summary>
public static class DotykackaSynchronizace
{
    /// <summary>
    /// Base address passed to every ApiConfiguration built here; all client calls in this class go
    /// through it.
    /// </summary>
    public const string ApiBaseUrlV2 = "https://api.dotykacka.cz/v2";
    /// <summary>
    /// Product code that marks the local product used for tip lines. Receipt import throws when a
    /// tip is non-zero and the number of products with this code is not exactly one.
    /// </summary>
    private const string KodProduktuSpropitne = "SPROPITNE";

    /// <summary>
    /// Pushes products to the remote catalogue in one of two modes. With posilatVse, every product
    /// that has a current price in the e-shop's price list is updated or created, all local
    /// categories are synced and updated, and any other remote product that has an ExternalId is
    /// deleted. Without it, only the given oids are handled: those with a current price are updated
    /// or created, those without one are deleted remotely, categories are only looked up or
    /// created, and other remote products are left alone. Errors on single products are collected,
    /// logged and summed up at the end rather than stopping the run.
    /// </summary>
    [GodFunction]
    public static async Task SynchronizujProduktyAsync(bool posilatVse = true, List<int> oidProduktu = null)
    {
        // Non-positive oids are dropped and duplicates collapse in the HashSet. Example: [5, 0,
        // -3, 7, 5] gives {5, 7}. A null list gives null here and is replaced by an empty set just
        // below.
        var vybraneOidProduktu = oidProduktu?
            .Where(x => x > 0)
            .ToHashSet();

        vybraneOidProduktu ??= [];

        // In partial mode with nothing selected the method returns at once, without opening the
        // database or calling the API.
        if (posilatVse || vybraneOidProduktu.Count > 0)
        {
            using var prostor = new DatovyProstor<Produkt>();

            var connection = DejDotyposConnection(prostor);

            // Checked before decryption so that a missing token fails with a message naming the
            // connection rather than a decryption error.
            if (string.IsNullOrWhiteSpace(connection.RefreshToken))
                throw new InvalidOperationException("IntegrationConnection pro Dotypos nema vyplneny RefreshToken.");


            // CloudId is stored as text and must parse as an invariant long, because
            // ApiConfiguration takes it as a number.
            if (!long.TryParse(connection.CloudId, NumberStyles.Integer, CultureInfo.InvariantCulture, out long cloudId))
                throw new InvalidOperationException($"IntegrationConnection pro Dotypos ma neplatny CloudId '{connection.CloudId}'.");

            string refreshToken = await GetDecryptedRefreshTokenAsync(connection);

            // An e-shop of this type flagged for export is preferred; otherwise any e-shop of this
            // type is used. Its price list decides both which products count as priced and what
            // prices are sent.
            var eshop = prostor.Query<Eshop>().FirstOrDefault(x => x.Typ == EshopyEnum.Dotykacka && x.Exportovat) ??
                prostor.Query<Eshop>().FirstOrDefault(x => x.Typ == EshopyEnum.Dotykacka) ??
                throw new InvalidOperationException("Nenalezen e-shop typu Dotykacka.");

            var cenikDotykacka = eshop.Cenik ?? throw new InvalidOperationException($"E-shop Dotykacka '{eshop.Kod}' nema vyplneny cenik.");

            // Only selected oids that exist locally are kept. Full mode leaves this empty because
            // it is read only in partial mode.
            var existujiciVybraneOidProduktu = posilatVse ?
                []
                :
                prostor.Query<Produkt>()
                    .Where(x => vybraneOidProduktu.Contains(x.Oid))
                    .Select(x => x.Oid)
                    .ToHashSet();

            // One timestamp serves the whole run. The price-period test compares PlatnyOd with the
            // full time but PlatnyDo with midnight of today. Example: at 14:30 a period with
            // PlatnyDo at today 00:00 still counts as valid.
            var datumCeny = DateTime.Now;

            IQueryable<CenaProduktu> dotazCenProduktu = prostor.Query<CenaProduktu>()
                .Where(x => x.CenikNaObdobi.Cenik.Oid == cenikDotykacka.Oid &&
                    x.CenikNaObdobi.PlatnyOd <= datumCeny &&
                    x.CenikNaObdobi.PlatnyDo >= datumCeny.Date);

            // In partial mode the price query is narrowed to the selected products that exist.
            if (!posilatVse)
            {
                dotazCenProduktu = dotazCenProduktu.Where(x => existujiciVybraneOidProduktu.Contains(x.Produkt.Oid));
            }

            // Distinct oids of products with a valid price in the e-shop's price list. Products
            // that are absent from this list are never created remotely.
            var oidProduktuSCenou = dotazCenProduktu
                .Select(x => x.Produkt.Oid)
                .Distinct()
                .ToList();

            // Selected products that lost their price are marked for remote deletion. Example:
            // selected {5, 7} with priced {5} gives {7}. Full mode handles removal by deleting
            // every unmatched remote product instead.
            var oidProduktuKVypnuti = posilatVse ?
                []
                :
                existujiciVybraneOidProduktu
                    .Except(oidProduktuSCenou)
                    .ToHashSet();

            // Full mode with no priced products stops here before any API call, so nothing is
            // deleted remotely.
            if (posilatVse && oidProduktuSCenou.Count == 0)
                return;

            var produktyTorravio = prostor.Query<Produkt>()
                .Where(x => oidProduktuSCenou.Contains(x.Oid))
                .OrderBy(x => x.Oid)
                .ToList();

            if (posilatVse && produktyTorravio.Count == 0)
                return;

            // Partial mode stops only when there is nothing to push and nothing to delete.
            if (!posilatVse && produktyTorravio.Count == 0 && oidProduktuKVypnuti.Count == 0)
                return;

            var config = new ApiConfiguration(
                url: ApiBaseUrlV2,
                refreshToken: refreshToken,
                cloudId: cloudId
            );

            using var client = new DotykackaApiClient(config);

            // Full mode syncs every local category. Partial mode sends only the ancestry chains of
            // the products being pushed, so a product's category and its parents exist remotely
            // first.
            var torravioKategorie = posilatVse ?
                [.. prostor.Query<KategorieProduktu>()]
                :
                DejKategorieProduktuProExport(produktyTorravio);

            // Maps local category Oid to remote category id. Partial mode passes
            // aktualizovatExistujici false, so categories that already exist remotely are only
            // looked up, not rewritten.
            var kategoriePodleDotykackaId = torravioKategorie.Count == 0 ?
                []
                :
                await SynchronizujKategorieInternAsync(client,
                    torravioKategorie,
                    cancellationToken: default,
                    aktualizovatExistujici: posilatVse);

            var mapaKategorii = kategoriePodleDotykackaId;
            // Stays 0, and DejCategoryId returns it for any product whose main or first category
            // is missing from the map.
            long defaultCategoryId = 0;

            // Keyed by the Oid string in the same format MapujProdukt writes as ExternalId, so
            // remote products can be matched to local ones by a plain string lookup.
            var mapaPodleExternalId = produktyTorravio
                .ToDictionary(x => x.Oid.ToString(CultureInfo.InvariantCulture));

            // Collects ExternalIds matched in either the live pass or the deleted pass. The create
            // pass skips these, so a product is never created twice.
            var nalezeneExternalIdsProduktu = new HashSet<string>();

            // A 404 from the API yields an empty list here, so an empty remote catalogue is
            // handled like any other.
            var produktyDotykacka = await NactiProduktyDotykackaNeboPrazdneAsync(client, filter: null, cancellationToken: default);

            // Deleted remote products are fetched separately so that a local product whose remote
            // copy was deleted can be revived with its old remote id instead of a new one.
            var smazaneProduktyDotykacka = await NactiProduktyDotykackaNeboPrazdneAsync(client, "deleted|eq|true", cancellationToken: default);

            bool maZmenyNaProduktech = false;
            int aktualizovano = 0;
            int archivovano = 0;
            int obnoveno = 0;
            int zalozeno = 0;
            List<string> chyby = [];

            // For each live remote product the branches run in order: it matches a local priced
            // product and is updated; or it is in partial mode and marked for deletion, so it is
            // deleted; or it is in partial mode and left alone; or it is in full mode and deleted.
            foreach (var produktDotykacka in produktyDotykacka)
            {
                // Remote products without an ExternalId or an Id are skipped in every mode, so
                // they are never updated or deleted by this method.
                if (string.IsNullOrWhiteSpace(produktDotykacka?.ExternalId) ||
                    produktDotykacka.Id == null)
                {
                    continue;
                }

                // A match means this remote product represents a local product that currently has
                // a price.
                if (mapaPodleExternalId.TryGetValue(produktDotykacka.ExternalId, out var torravioProdukt))
                {
                    nalezeneExternalIdsProduktu.Add(produktDotykacka.ExternalId);

                    try
                    {
                        // The category is resolved before the update so that the same id is
                        // applied if the update lambda has to run a second time after a conflict.
                        long categoryId = DejCategoryId(torravioProdukt, mapaKategorii, defaultCategoryId);

                        // Reads the product with its ETag, overwrites it from local data and
                        // writes it back. On a 409 conflict it tries once more.
                        await AktualizujProduktDotykackaSRetryAsync(
                            client,
                            produktDotykacka.Id.Value,
                            x => AktualizujProduktZAplexu(x, torravioProdukt, cenikDotykacka, categoryId),
                            default);

                        // The remote id is copied into CiziOid. The flag is set only when the
                        // value changes, so Save runs only when something has changed.
                        string ciziOid = produktDotykacka.Id.Value.ToString(CultureInfo.InvariantCulture);

                        if (torravioProdukt.CiziOid != ciziOid)
                        {
                            torravioProdukt.CiziOid = ciziOid;
                            maZmenyNaProduktech = true;
                        }

                        aktualizovano++;
                    }
                    catch (OperationCanceledException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        PridejChybuSynchronizaceProduktuDotykacka(
                            chyby,
                            operace: "aktualizace",
                            externalId: produktDotykacka.ExternalId,
                            dotykackaId: produktDotykacka.Id,
                            nazev: torravioProdukt.Nazev ?? produktDotykacka.Name,
                            ex);
                    }

                    // Stops matched products from reaching the deletion branches below.
                    continue;
                }

                // In partial mode a product is deleted only when its ExternalId parses as an int
                // that is in the set of selected products without a price. Non-numeric ExternalIds
                // never qualify.
                if (!posilatVse &&
                    int.TryParse(produktDotykacka.ExternalId, NumberStyles.Integer, CultureInfo.InvariantCulture, out int externalIdOid) &&
                    oidProduktuKVypnuti.Contains(externalIdOid))
                {
                    try
                    {
                        await client.Products.DeleteAsync(produktDotykacka.Id.Value);
                        archivovano++;
                    }
                    catch (OperationCanceledException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        PridejChybuSynchronizaceProduktuDotykacka(
                            chyby,
                            operace: "archivace",
                            externalId: produktDotykacka.ExternalId,
                            dotykackaId: produktDotykacka.Id,
                            nazev: produktDotykacka.Name,
                            ex);
                    }

                    continue;
                }

                // In partial mode, remote products outside the selection are not touched.
                if (!posilatVse)
                {
                    continue;
                }

                // Full mode: any remote product with an ExternalId that does not match a currently
                // priced local product is deleted. Example: ExternalId "42" is deleted once
                // product 42 has no valid price.
                try
                {
                    await client.Products.DeleteAsync(produktDotykacka.Id.Value);
                    archivovano++;
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    PridejChybuSynchronizaceProduktuDotykacka(
                        chyby,
                        operace: "archivace v uplnem rezimu",
                        externalId: produktDotykacka.ExternalId,
                        dotykackaId: produktDotykacka.Id,
                        nazev: produktDotykacka.Name,
                        ex);
                }
            }

            // Revives remote products that were deleted but belong to a priced local product: it
            // updates them in place and clears IsDeleted, keeping their remote id.
            foreach (var smazanyProduktDotykacka in smazaneProduktyDotykacka)
            {
                if (string.IsNullOrWhiteSpace(smazanyProduktDotykacka?.ExternalId) ||
                    smazanyProduktDotykacka.Id == null ||
                    !mapaPodleExternalId.TryGetValue(smazanyProduktDotykacka.ExternalId, out var torravioProdukt))
                {
                    continue;
                }

                nalezeneExternalIdsProduktu.Add(smazanyProduktDotykacka.ExternalId);

                try
                {
                    long categoryId = DejCategoryId(torravioProdukt, mapaKategorii, defaultCategoryId);

                    await AktualizujProduktDotykackaSRetryAsync(
                        client,
                        smazanyProduktDotykacka.Id.Value,
                        x =>
                        {
                            AktualizujProduktZAplexu(x, torravioProdukt, cenikDotykacka, categoryId);
                            // Both assignments sit inside the lambda so that they are applied
                            // again to the fresh copy fetched after a 409 conflict.
                            x.IsDeleted = false;
                        },
                        default);


                    string ciziOid = smazanyProduktDotykacka.Id.Value.ToString(CultureInfo.InvariantCulture);
                    if (torravioProdukt.CiziOid != ciziOid)
                    {
                        torravioProdukt.CiziOid = ciziOid;
                        maZmenyNaProduktech = true;
                    }

                    obnoveno++;
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    PridejChybuSynchronizaceProduktuDotykacka(
                        chyby,
                        operace: "obnoveni",
                        externalId: smazanyProduktDotykacka.ExternalId,
                        dotykackaId: smazanyProduktDotykacka.Id,
                        nazev: torravioProdukt.Nazev ?? smazanyProduktDotykacka.Name,
                        ex);
                }
            }

            // Creates only the priced products that matched no remote product, whether live or
            // deleted.
            var produktyKZalozeni = produktyTorravio
                .Where(x => !nalezeneExternalIdsProduktu.Contains(x.Oid.ToString(CultureInfo.InvariantCulture)))
                .ToList();

            foreach (var torravioProdukt in produktyKZalozeni)
            {
                try
                {
                    var apiProdukt = MapujProduktProApiClient(
                        torravioProdukt,
                        cenikDotykacka,
                        DejCategoryId(torravioProdukt, mapaKategorii, defaultCategoryId));

                    // CreateAsync takes a list, and only the first returned product's Id is read.
                    // A missing Id is raised as an error and recorded like any other failure.
                    var vytvoreny = await client.Products.CreateAsync([apiProdukt]);
                    var prvni = vytvoreny.FirstOrDefault();
                    if (prvni?.Id is null)
                        throw new InvalidOperationException("Dotykacka po zalozeni produktu nevratila jeho ID.");

                    torravioProdukt.CiziOid = prvni.Id.Value.ToString(CultureInfo.InvariantCulture);
                    maZmenyNaProduktech = true;
                    zalozeno++;
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    PridejChybuSynchronizaceProduktuDotykacka(
                        chyby,
                        operace: "zalozeni",
                        externalId: torravioProdukt.Oid.ToString(CultureInfo.InvariantCulture),
                        dotykackaId: null,
                        nazev: torravioProdukt.Nazev,
                        ex);
                }
            }


            // Saves only when some CiziOid changed. A failed save throws the exception held by the
            // data space, after remote changes have already been made.
            if (maZmenyNaProduktech)
            {
                if (!prostor.Save(true))
                    throw prostor.Exception;
            }

            // The summary counts every outcome. It is always logged, and it is shown as a dialog
            // only in partial mode.
            if (chyby.Count > 0)
            {
                string souhrn =
                    $"Synchronizace produktu do Dotykacky byla dokoncena s chybami.{Environment.NewLine}" +
                    $"Aktualizovano: {aktualizovano}, obnoveno: {obnoveno}, " +
                    $"zalozeno: {zalozeno}, archivovano: {archivovano}, " +
                    $"chyby: {chyby.Count}.";

                SupervisorCore.LogEvent("Synchronizace produktu do Dotykacky", souhrn, LogSeverityEnum.Error);
                if (!posilatVse)
                {
                    SupervisorCore.ShowDialogMessage(
                        souhrn + Environment.NewLine + Environment.NewLine + "Podrobnosti jednotlivych chyb jsou zapsane v logu.",
                        "Dotykacka",
                        SupervisorCore.AXDialogButtons.OK,
                        SupervisorCore.AXDialogIcons.Warning);
                }
            }
        }
    }

    /// <summary>
    /// Adds a one-line entry for the summary count and logs the full exception, wrapped in a
    /// message that gives the operation and product details. Null parts are printed as empty
    /// strings.
    /// </summary>
    private static void PridejChybuSynchronizaceProduktuDotykacka(ICollection<string> chybyProduktu,
        string operace,
        string externalId,
        long? dotykackaId,
        string nazev,
        Exception ex)
    {
        string popisProduktu = $"externalId '{externalId ?? ""}', Dotykacka ID '{dotykackaId?.ToString(CultureInfo.InvariantCulture) ?? ""}', " +
            $"nazev '{nazev ?? ""}'";

        chybyProduktu.Add($"{operace}: {popisProduktu}: {ex.Message}");

        SupervisorCore.LogException(
            new Exception($"Synchronizace produktu do Dotykacky selhala pri operaci '{operace}', {popisProduktu}.", ex),
            LogSeverityEnum.Error);
    }

    /// <summary>
    /// A 404 becomes an empty list, and every other API error propagates. The filter string is
    /// passed through to the client unchanged; null means no filter.
    /// </summary>
    private static async Task<List<global::Dotykacka.Product>> NactiProduktyDotykackaNeboPrazdneAsync(DotykackaApiClient client,
        string filter,
        CancellationToken cancellationToken)
    {
        try
        {
            return await client.Products.GetAllAsync(filter, ct: cancellationToken);
        }
        catch (DotykackaException ex) when (ex.StatusCode == 404)
        {
            return [];
        }
    }

    /// <summary>
    /// Same 404-to-empty rule for categories, used by SynchronizujKategorieInternAsync.
    /// </summary>
    private static async Task<List<global::Dotykacka.Category>> NactiKategorieDotykackaNeboPrazdneAsync(DotykackaApiClient client,
        string filter,
        CancellationToken cancellationToken)
    {
        try
        {
            return await client.Categories.GetAllAsync(filter, ct: cancellationToken);
        }
        catch (DotykackaException ex) when (ex.StatusCode == 404)
        {
            return [];
        }
    }

    /// <summary>
    /// Same 404-to-empty rule for orders with their items, used by receipt import.
    /// </summary>
    private static async Task<List<global::Dotykacka.Order>> NactiObjednavkyDotykackaNeboPrazdneAsync(DotykackaApiClient client,
        string? filter,
        CancellationToken cancellationToken)
    {
        try
        {
            return await client.Orders.GetAllWithItemsAsync(filter, cancellationToken);
        }
        catch (DotykackaException ex) when (ex.StatusCode == 404)
        {
            return [];
        }
    }

    /// <summary>
    /// A 404 gives null, and the caller turns that into an error naming the employee id.
    /// </summary>
    private static async Task<global::Dotykacka.Employee?> NactiZamestnanceDotykackaNeboNullAsync(DotykackaApiClient client,
        long employeeId,
        CancellationToken cancellationToken)
    {
        try
        {
            return await client.Employees.GetAsync(employeeId, cancellationToken);
        }
        catch (DotykackaException ex) when (ex.StatusCode == 404)
        {
            return null;
        }
    }

    /// <summary>
    /// Optimistic concurrency: it fetches the product with its ETag, applies the caller's change
    /// and sends the update with that ETag. On a 409 it fetches again, reapplies the same action
    /// and retries once; a second conflict propagates. The action must therefore give the same
    /// result when run on a freshly fetched copy.
    /// </summary>
    private static async Task<global::Dotykacka.Product> AktualizujProduktDotykackaSRetryAsync(DotykackaApiClient client,
        long productId,
        Action<global::Dotykacka.Product> aktualizuj,
        CancellationToken cancellationToken)
    {
        var (produkt, eTag) = await client.Products.GetWithETagAsync(productId, cancellationToken);

        aktualizuj(produkt);

        try
        {
            await client.Products.UpdateAsync(produkt.Id!.Value, produkt, eTag, cancellationToken);
            return produkt;
        }
        catch (DotykackaException ex) when (ex.StatusCode == 409)
        {
            (produkt, eTag) = await client.Products.GetWithETagAsync(productId, cancellationToken);

            aktualizuj(produkt);

            await client.Products.UpdateAsync(produkt.Id!.Value, produkt, eTag, cancellationToken);
            return produkt;
        }
    }

    /// <summary>
    /// Category version of the same fetch, apply, update and single retry on 409.
    /// </summary>
    private static async Task<global::Dotykacka.Category> AktualizujKategoriiDotykackaSRetryAsync(DotykackaApiClient client,
        long categoryId,
        Action<global::Dotykacka.Category> aktualizuj,
        CancellationToken cancellationToken)
    {
        var (kategorie, eTag) = await client.Categories.GetWithETagAsync(categoryId, cancellationToken);

        aktualizuj(kategorie);

        try
        {
            await client.Categories.UpdateAsync(kategorie.Id!.Value, kategorie, eTag, cancellationToken);
            return kategorie;
        }
        catch (DotykackaException ex) when (ex.StatusCode == 409)
        {
            (kategorie, eTag) = await client.Categories.GetWithETagAsync(categoryId, cancellationToken);

            aktualizuj(kategorie);

            await client.Categories.UpdateAsync(kategorie.Id!.Value, kategorie, eTag, cancellationToken);
            return kategorie;
        }
    }
    /// <summary>
    /// Pulls every remote product and writes its remote id into CiziOid on the local product whose
    /// Oid equals the numeric ExternalId. No remote data is changed.
    /// </summary>
    [GodFunction]
    public static async Task StahniProduktyZDotykackyAZapisCiziOidAsync()
    {
        try
        {
            using var prostor = new DatovyProstor<Produkt>();

            var connection = DejDotyposConnection(prostor);

            if (string.IsNullOrWhiteSpace(connection.RefreshToken))
                throw new InvalidOperationException("IntegrationConnection pro Dotypos nema vyplneny RefreshToken.");

            if (!long.TryParse(connection.CloudId, NumberStyles.Integer, CultureInfo.InvariantCulture, out long cloudId))
                throw new InvalidOperationException($"IntegrationConnection pro Dotypos ma neplatny CloudId '{connection.CloudId}'.");

            string refreshToken = await GetDecryptedRefreshTokenAsync(connection);
            CancellationToken cancellationToken = default;

            var config = new ApiConfiguration(
                ApiBaseUrlV2,
                refreshToken,
                cloudId
            );

            using var client = new DotykackaApiClient(config);

            var produkty = await NactiProduktyDotykackaNeboPrazdneAsync(client, filter: null, cancellationToken);

            // Products without an Id are dropped, and an ExternalId that does not parse as an int
            // gives a null ProduktOid.
            var kandidatiNaCizi = produkty
                .Where(x => x?.Id != null)
                .Select(x => new
                {
                    ProduktOid = int.TryParse(x!.ExternalId, NumberStyles.Integer, CultureInfo.InvariantCulture, out int oid)
                        ? oid
                        : (int?)null,
                    DotykackaId = x!.Id!.Value
                })
                .ToList();

            var jenomSeSkodem = kandidatiNaCizi
                .Where(x => x.ProduktOid.HasValue);

            // When several remote products share an ExternalId, the first in API order wins.
            // Example: (Id 10, "5"), (Id 11, "5"), (Id 12, "abc") gives {5: 10}.
            var mapaProduktuDotykacky = jenomSeSkodem
                .GroupBy(x => x.ProduktOid!.Value)
                .ToDictionary(
                    x => x.Key,
                    x => x.First().DotykackaId);

            // Nothing mapped means nothing to write, so the data space is never saved.
            if (mapaProduktuDotykacky.Count == 0)
                return;

            var oidProduktu = mapaProduktuDotykacky.Keys.ToList();

            // Mapování na náš produkt pokud nemá plňeno CiziOid nebo plněné jiné než aktuální
            var produktyTorravio = prostor.Query<Produkt>()
                .Where(x => oidProduktu.Contains(x.Oid))
                .ToList();

            bool maZmenyNaProduktech = false;

            // Local products whose CiziOid already equals the remote id are left unchanged.
            foreach (var torravioProdukt in produktyTorravio)
            {
                if (!mapaProduktuDotykacky.TryGetValue(torravioProdukt.Oid, out long dotykackaId))
                    continue;

                string ciziOid = dotykackaId.ToString(CultureInfo.InvariantCulture);

                if (torravioProdukt.CiziOid != ciziOid)
                {
                    torravioProdukt.CiziOid = ciziOid;
                    maZmenyNaProduktech = true;
                }
            }

            // Saves only when at least one CiziOid changed.
            if (maZmenyNaProduktech && !prostor.Save(true))
                throw prostor.Exception;
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Full category push: every local category is created or updated remotely with its parent
    /// link, in parent-first order.
    /// </summary>
    [GodFunction]
    public static async Task SynchronizujKategorieAsync()
    {
        try
        {
            using var prostor = new DatovyProstor<KategorieProduktu>();

            var connection = DejDotyposConnection(prostor);

            if (string.IsNullOrWhiteSpace(connection.RefreshToken))
                throw new InvalidOperationException("IntegrationConnection pro Dotypos nema vyplneny RefreshToken.");

            if (!long.TryParse(connection.CloudId, NumberStyles.Integer, CultureInfo.InvariantCulture, out long cloudId))
                throw new InvalidOperationException($"IntegrationConnection pro Dotypos ma neplatny CloudId '{connection.CloudId}'.");

            string refreshToken = await GetDecryptedRefreshTokenAsync(connection);

            var torravioKategorie = prostor.Query<KategorieProduktu>().ToList();

            // With no local categories the method ends before any API client is built.
            if (torravioKategorie.Count == 0)
                return;

            var config = new ApiConfiguration(
                url: ApiBaseUrlV2,
                refreshToken: refreshToken,
                cloudId: cloudId
            );

            using var client = new DotykackaApiClient(config);

            await SynchronizujKategorieInternAsync(client, torravioKategorie, cancellationToken: default);
        }
        catch (Exception)
        {
            throw;
        }
    }
    /// <summary>
    /// Imports new remote receipts into local sales documents. Each document is imported
    /// independently, and the e-shop's last-import time moves forward only when every fetched
    /// document succeeds, so failed documents are fetched again next run.
    /// </summary>
    [GodFunction]
    public static async Task StahniProdejniDokladyZDotykackyAsync()
    {
        CancellationToken cancellationToken = default;

        try
        {
            using var prostor = new DatovyProstor<DodaciList>();

            var connection = DejDotyposConnection(prostor);

            if (string.IsNullOrWhiteSpace(connection.RefreshToken))
                throw new InvalidOperationException("IntegrationConnection pro Dotypos nema vyplneny RefreshToken.");

            if (!long.TryParse(connection.CloudId, NumberStyles.Integer, CultureInfo.InvariantCulture, out long cloudId))
                throw new InvalidOperationException($"IntegrationConnection pro Dotypos ma neplatny CloudId '{connection.CloudId}'.");

            string refreshToken = await GetDecryptedRefreshTokenAsync(connection);

            var config = new ApiConfiguration(
                ApiBaseUrlV2,
                refreshToken,
                cloudId
            );

            using var client = new DotykackaApiClient(config);

            // An e-shop flagged for import is preferred; otherwise any e-shop of this type is
            // used. It supplies the series mapping and holds the last-import time.
            var eshop = prostor.Query<Eshop>().FirstOrDefault(x => x.Typ == EshopyEnum.Dotykacka && x.Importovat) ??
                prostor.Query<Eshop>().FirstOrDefault(x => x.Typ == EshopyEnum.Dotykacka) ?? throw new InvalidOperationException("Nenalezen e-shop typu Dotykacka.");

            // Taken before fetching. Orders completed while the run is in progress are fetched
            // again next time and then skipped by their CiziOid.
            DateTime datumImportu = DateTime.Now;

            // A missing last-import time becomes DateTime.MinValue, which gives a null filter, so
            // the whole order history is read.
            var filter = SestavFiltrProdejnichDokladuDotykacka(eshop.DatumPoslednihoImportu ?? DateTime.MinValue);
            var dokladyDotykacka = await NactiObjednavkyDotykackaNeboPrazdneAsync(client, filter, cancellationToken);

            // Keeps only receipts that are not deleted, parked or of another document type, sorted
            // by completion time. An original imported earlier in this loop is added to the map
            // straight away, so a later cancellation in the same batch can find it.
            dokladyDotykacka = dokladyDotykacka
                .Where(x => x != null)
                .Where(x => x.Id != null)
                .Where(x => x.IsDeleted != true)
                .Where(x => x.IsParked != true)
                .Where(x => x.DocumentType is null or global::Dotykacka.DocumentType.RECEIPT)
                .OrderBy(x => x.CompletedAt ?? x.CreatedAt ?? DateTimeOffset.MinValue)
                .ToList();

            // With nothing to import, the last-import time still moves forward and is saved.
            if (dokladyDotykacka.Count == 0)
            {
                eshop.DatumPoslednihoImportu = datumImportu;

                if (!prostor.Save(true))
                    throw prostor.Exception ?? new InvalidOperationException("Nepodarilo se ulozit datum posledniho importu Dotykacky.");

                return;
            }

            var dotykackaIdDokladu = dokladyDotykacka
                .Select(x => x.Id!.Value.ToString(CultureInfo.InvariantCulture))
                .ToList();

            // Source order ids of cancellations are included so that originals imported in earlier
            // runs are found too.
            var souvisejiciCiziIdDokladu = dotykackaIdDokladu
                .Concat(dokladyDotykacka
                    .Where(x => x.IsCancellation && x.SourceOrderId.HasValue)
                    .Select(x => x.SourceOrderId!.Value.ToString(CultureInfo.InvariantCulture)))
                .Distinct()
                .ToList();


            var existujiciRadyProdejek = prostor.Query<DodaciList>()
                .Where(x => souvisejiciCiziIdDokladu.Contains(x.CiziOid));

            var mapaPodleCiziOid = existujiciRadyProdejek
                .Select(x => new
                {
                    x.Oid,
                    x.CiziOid
                })
                .ToList();

            // CiziOid strings already present locally. The loop adds each newly imported id, so
            // every remote order is imported at most once per run.
            var zaimportovaneProdejky = mapaPodleCiziOid
                .Select(x => x.CiziOid)
                .ToHashSet();

            // Remote order id to local document Oid. Non-numeric CiziOid values are ignored, and
            // for duplicates the lowest Oid wins.
            var mapaImportovanychProdejek = mapaPodleCiziOid
                .Where(x => long.TryParse(x.CiziOid, NumberStyles.Integer, CultureInfo.InvariantCulture, out _))
                .GroupBy(x => long.Parse(x.CiziOid, CultureInfo.InvariantCulture))
                .ToDictionary(
                    x => x.Key,
                    x => x.OrderBy(y => y.Oid).First().Oid);

            var mapaProduktuDotykackyNaTorravio = prostor.Query<Produkt>()
                .Where(x => x.CiziOid != null && x.CiziOid != "")
                .ToList();

            // Remote product id to local product Oid. When two products hold the same CiziOid, the
            // first one read is kept; non-numeric values are skipped.
            var mapaDotykackaIdNaProduktOid = new Dictionary<long, int>();

            foreach (var produkt in mapaProduktuDotykackyNaTorravio)
            {
                if (long.TryParse(produkt.CiziOid, NumberStyles.Integer, CultureInfo.InvariantCulture, out long dotykackaId) &&
                    !mapaDotykackaIdNaProduktOid.ContainsKey(dotykackaId))
                {
                    mapaDotykackaIdNaProduktOid.Add(dotykackaId, produkt.Oid);
                }
            }

            var druhyPlatebProdejekPodleRady = prostor.Query<DruhPlatbyProdejky>()
                .ToList();

            // Payment kinds keyed by series Oid (null when the row has no series) and Platidlo,
            // keeping the lowest Oid per key. Lookups try the series-specific key before the null
            // one.
            var druhyPlatebProdejek = druhyPlatebProdejekPodleRady
                .GroupBy(x => (x.RadaProdejek?.Oid, x.Platidlo))
                .ToDictionary(
                    x => x.Key,
                    x => x.OrderBy(y => y.Oid).First().Oid);

            // Loaded once as a list; its size is checked only when a document has a non-zero tip.
            var oidProduktuSpropitne = prostor.Query<Produkt>()
                .Where(x => x.Kod == KodProduktuSpropitne)
                .Select(x => x.Oid)
                .ToList();

            int importovanoDokladu = 0;
            int preskocenoSChybou = 0;

            // Each document is imported in its own data space, so a failure discards only that
            // document's unsaved changes.
            foreach (var dokladDotykacka in dokladyDotykacka)
            {
                string ciziIdDokladuDotykacka = dokladDotykacka.Id!.Value.ToString(CultureInfo.InvariantCulture);
                // Documents already linked by CiziOid are skipped, so overlapping fetch windows do
                // not create duplicates.
                if (zaimportovaneProdejky.Contains(ciziIdDokladuDotykacka))
                    continue;

                try
                {
                    int oidProdejky = await ImportujProdejniDokladZDotykackyAsync(dokladDotykacka,
                        client,
                        eshop.Oid,
                        mapaDotykackaIdNaProduktOid,
                        mapaImportovanychProdejek,
                        druhyPlatebProdejek,
                        oidProduktuSpropitne,
                        cancellationToken);

                    zaimportovaneProdejky.Add(ciziIdDokladuDotykacka);
                    // Recorded at once so that a cancellation later in the list can link to this
                    // document.
                    mapaImportovanychProdejek[dokladDotykacka.Id.Value] = oidProdejky;
                    importovanoDokladu++;
                }
                catch (Exception ex)
                {
                    preskocenoSChybou++;
                    ZalogujChybuImportuDokladuDotykacka(dokladDotykacka, ex);
                }
            }

            // Any failed document leaves the last-import time unchanged, so the same window is
            // read again next run.
            if (preskocenoSChybou > 0)
            {
                SupervisorCore.LogEvent("Import prodejek z Dotykacky",
                    $"Importovano dokladu: {importovanoDokladu}, preskoceno dokladu s chybou: {preskocenoSChybou}.",
                    LogSeverityEnum.Error);

                return;
            }

            eshop.DatumPoslednihoImportu = datumImportu;

            if (!prostor.Save(true))
                throw prostor.Exception ?? new InvalidOperationException("Nepodarilo se ulozit datum posledniho importu Dotykacky.");
        }
        catch
        {
            throw;
        }
    }

    /// <summary>
    /// Builds or updates one local sales document from one remote order and saves it in a private
    /// data space. It returns the document Oid. Steps run in order: date and series, find or create
    /// the document, link a cancellation to its original, header fields, item lines with
    /// per-VAT-group sums, the tip line, manual VAT rows with a total check, then payments. Any
    /// failed check throws before the save, so nothing of this document is stored.
    /// </summary>
    private async static Task<int> ImportujProdejniDokladZDotykackyAsync(global::Dotykacka.Order dokladDotykacka, DotykackaApiClient client,
        int eshopOid,
        IReadOnlyDictionary<long, int> produktyPodleDotykackaId,
        IReadOnlyDictionary<long, int> dokladyPodleDotykackaId,
        IReadOnlyDictionary<(int? RadaProdejekOid, SystemoveDruhyPlatbyEnum Platidlo), int> druhyPlatebProdejek,
        IReadOnlyList<int> oidProduktuSpropitne,
        CancellationToken cancellationToken)
    {
        using var prostor = new DatovyProstor<DodaciList>();

        // Uses the completion time, else the creation time, else now, converted to local time; the
        // resulting DateTime drives every date on the document.
        var datumDokladu = (dokladDotykacka.CompletedAt ?? dokladDotykacka.CreatedAt ?? DateTimeOffset.Now)
            .ToLocalTime()
            .DateTime;
        bool jeStorno = dokladDotykacka.IsCancellation;

        // The document number picks an EshopMenaRada interval, and the series code of that row is
        // then resolved for the accounting year of the document date.
        var radaEshopu = DejRaduProDokladDotykacka(prostor, eshopOid, dokladDotykacka);
        var radaProdejky = DejRaduProdejkyProDatum(prostor, radaEshopu, dokladDotykacka.DocumentNumber, datumDokladu);

        string ciziIdDokladu = dokladDotykacka.Id!.Value.ToString(CultureInfo.InvariantCulture);

        // An existing document with this CiziOid is reused; otherwise a new one is created in the
        // resolved series.
        var prodejka = prostor.Query<DodaciList>().FirstOrDefault(x => x.CiziOid == ciziIdDokladu);

        if (prodejka == null)
        {
            prodejka = Doklad.Poridit<DodaciList>(radaProdejky);

            if (prodejka == null)
            {
                throw new InvalidOperationException(
                    $"Nepodarilo se zalozit prodejku v rade '{radaProdejky.Rada}'.");
            }
        }

        // A cancellation must name its source order, and that order must already be imported
        // locally; otherwise this document fails and is logged.
        if (jeStorno)
        {
            if (!dokladDotykacka.SourceOrderId.HasValue)
            {
                throw new InvalidOperationException(
                    $"Storno doklad Dotykacky ID '{ciziIdDokladu}' nema _sourceOrderId puvodniho dokladu.");
            }

            if (!dokladyPodleDotykackaId.TryGetValue(dokladDotykacka.SourceOrderId.Value, out int puvodniProdejkaOid))
            {
                throw new InvalidOperationException(
                    $"Ke storno dokladu Dotykacky ID '{ciziIdDokladu}' nebyla v APLEXu nalezena " +
                    $"puvodni prodejka s CiziOid '{dokladDotykacka.SourceOrderId.Value.ToString(CultureInfo.InvariantCulture)}'.");
            }

            var puvodniProdejka = prostor.GetObjectByKey<DodaciList>(puvodniProdejkaOid)
                ?? throw new InvalidOperationException($"Puvodni prodejka TORRAVIO OID {puvodniProdejkaOid} nebyla nalezena.");

            // Validations are paused only while PuvodniDL is set, and resumed in finally even if
            // the assignment throws.
            var validaceProdejky = prodejka.DejValidace<DodaciListValidace>();
            validaceProdejky?.SuspendValidations();
            try
            {
                prodejka.PuvodniDL = puvodniProdejka;
            }
            finally
            {
                validaceProdejky?.ResumeValidations();
            }
        }

        // Prices are stated with VAT. Document date, DUZP and entry date are all set to the same
        // document date.
        prodejka.Typ = TypDodacihoListuEnum.Prodejka;
        prodejka.CiziOid = ciziIdDokladu;
        prodejka.CiziID = dokladDotykacka.DocumentNumber;
        prodejka.Datum = datumDokladu;
        prodejka.DUZP = datumDokladu;
        prodejka.DatumPorizeni = datumDokladu;
        prodejka.JeDanovyDoklad = true;
        prodejka.JsouCenySDPH = true;
        prodejka.Poznamka = SestavPoznamkuDotykacka(dokladDotykacka);

        // A null item list is treated as empty, and null items are removed.
        var polozkyDokladu = (dokladDotykacka.OrderItems ?? [])
            .Where(x => x != null)
            .ToList();

        var polozkyKImportu = new List<global::Dotykacka.OrderItem>();

        // Two filters: zero-quantity or parked items are skipped with an info log entry; deleted
        // items, and cancelled items on documents that are neither cancelled nor a cancellation,
        // are skipped silently.
        foreach (var polozka in polozkyDokladu)
        {
            if (MaSePreskocitPolozkaDotykacka(polozka))
            {
                ZalogujPreskoceniPolozkyDotykacka(dokladDotykacka, polozka);
                continue;
            }

            if (!MaSeImportovatPolozkaDotykacka(dokladDotykacka, polozka))
                continue;

            polozkyKImportu.Add(polozka);
        }

        // Only VAT groups offered for sale and not under reverse charge can be chosen for item
        // lines.
        var skupinyDph = prostor.Query<SkupinaDPH>()
            .Where(x => x.NabizetProProdej && !x.JePrenesenaDanovaPovinnost)
            .ToList();

        // Keyed by VAT group Oid, holding running base and tax, which are later turned into manual
        // VAT rows.
        var souctyDph = new Dictionary<int, (SkupinaDPH SkupinaDph, decimal Zaklad, decimal Dan)>();
        decimal celkemPolozekSDph = 0m;
        decimal celkemZaokrouhleni = 0m;

        // The sales representative comes from the first imported item that carries an employee id,
        // and is looked up or created by that id.
        var oidZamestnancePrvniPolozky = polozkyKImportu
            .FirstOrDefault(x => x.EmployeeId.HasValue)?
            .EmployeeId;

        if (oidZamestnancePrvniPolozky.HasValue)
        {
            prodejka.ObchodniZastupce = await DejNeboZalozObchodnihoZastupceDotykackaAsync(
                prostor,
                client,
                oidZamestnancePrvniPolozky.Value,
                cancellationToken);
        }

        // Line numbers start at 1 and go on through the tip line.
        int cisloRadku = 1;

        foreach (var polozka in polozkyKImportu)
        {
            // The rounding item is recognised by its exact name. It is summed into the document
            // rounding, not added as a movement, and the value it gives must have no VAT
            // difference.
            if (polozka.Name == "Zaokrouhlení")
            {
                celkemZaokrouhleni += NormalizujCastkuStornaDotykacka(DejZaokrouhleniDotykacka(polozka), jeStorno);
                continue;
            }

            // A missing quantity counts as 1. Cancellations force it negative. Example: 2 or -2
            // both become -2.
            decimal mnozstvi = polozka.Quantity ?? 1m;
            decimal mnozstviPohybu = jeStorno ? -Math.Abs(mnozstvi) : mnozstvi;
            // Both totals are required; a missing one throws and the whole document fails.
            decimal celkemSDph = NormalizujCastkuStornaDotykacka(
                polozka.TotalPriceWithVat
                    ?? throw new InvalidOperationException($"Polozka Dotykacky ID '{polozka.Id}' nema totalPriceWithVat."),
                jeStorno);
            decimal celkemBezDph = NormalizujCastkuStornaDotykacka(
                polozka.TotalPriceWithoutVat
                    ?? throw new InvalidOperationException($"Polozka Dotykacky ID '{polozka.Id}' nema totalPriceWithoutVat."),
                jeStorno);

            decimal slevaProcent = DejSlevuProcentaDotykacka(polozka);
            // Unit price before discount. For a cancellation the negative total and negative
            // quantity give a positive ratio, and the absolute value keeps it positive.
            decimal cenaBezSlevyBezDph = DejJednotkovouCenuPredSlevouDotykacka(
                polozka,
                mnozstviPohybu,
                celkemSDph,
                slevaProcent);

            if (jeStorno)
                cenaBezSlevyBezDph = Math.Abs(cenaBezSlevyBezDph);

            // An item whose remote product has no local counterpart still becomes a movement, with
            // a null product.
            Produkt produkt = null;
            if (polozka.ProductId.HasValue && produktyPodleDotykackaId.TryGetValue(polozka.ProductId.Value, out int produktOid))
            {
                produkt = prostor.GetObjectByKey<Produkt>(produktOid);
            }

            // CenaVynos carries the unit price before discount with a fixed percentage discount,
            // and CastkaVynos carries the final total with VAT.
            var pohyb = new PohybProduktu(prostor)
            {
                Doklad = prodejka,
                CisloRadku = cisloRadku++,
                Strana = DruhPrijemVydejEnum.Výdej,
                Mnozstvi = (double)mnozstviPohybu,
                Produkt = produkt,
                CenaVynos = cenaBezSlevyBezDph,
                Sleva = (float)slevaProcent,
                PevnaSleva = true,
                Poznamka = SestavPoznamkuRadkuDotykacka(polozka),
                DatumDo = datumDokladu,
                CastkaVynos = celkemSDph
            };

            // The group the movement holds after its initializer runs is preferred when it matches
            // the item's rate, place of supply and date.
            var skupinaDphProPolozku = DejSkupinuDphProPolozkuDotykacka(
                skupinyDph,
                preferovanaSkupina: pohyb.SkupinaDPH,
                prodejka.MistoPlneni,
                datumDokladu,
                polozka);

            pohyb.SkupinaDPH = skupinaDphProPolozku;

            // Tax is the difference of the two totals. Example: 121 with VAT and 100 without gives
            // 21.
            decimal dan = celkemSDph - celkemBezDph;

            // The tuple is a value copy, so the updated sums are written back into the dictionary.
            if (!souctyDph.TryGetValue(skupinaDphProPolozku.Oid, out var soucet))
                soucet = (skupinaDphProPolozku, 0m, 0m);

            soucet.Zaklad += celkemBezDph;
            soucet.Dan += dan;
            souctyDph[skupinaDphProPolozku.Oid] = soucet;

            celkemPolozekSDph += celkemSDph;
        }

        // The tip is taken from the order header, not the items, and is negated for cancellations.
        decimal spropitne = NormalizujCastkuStornaDotykacka(
            dokladDotykacka.TipAmount ?? 0m,
            jeStorno);

        if (spropitne != 0m)
        {
            if (oidProduktuSpropitne == null || oidProduktuSpropitne.Count != 1)
            {
                int nalezenoSpropitneho = oidProduktuSpropitne?.Count ?? 0;
                throw new InvalidOperationException(
                    $"Pro import spropitneho musi v APLEXu existovat prave jeden produkt s kodem '{KodProduktuSpropitne}'. " +
                    $"Nalezeno: {nalezenoSpropitneho}.");
            }

            var produktSpropitne = prostor.GetObjectByKey<Produkt>(oidProduktuSpropitne[0])
                ?? throw new InvalidOperationException(
                    $"Produkt spropitne OID {oidProduktuSpropitne[0]} nebyl nalezen.");

            var pohyb = new PohybProduktu(prostor)
            {
                Doklad = prodejka,
                CisloRadku = cisloRadku++,
                Strana = DruhPrijemVydejEnum.Výdej,
                Mnozstvi = jeStorno ? -1d : 1d,
                Produkt = produktSpropitne,
                CenaVynos = jeStorno ? Math.Abs(spropitne) : spropitne,
                Poznamka = "Spropitne prevzate z Dotykacky",
                DatumDo = datumDokladu,
                CastkaVynos = spropitne
            };

            // The tip's VAT group is whatever the movement holds after the tip product is
            // assigned; without one the document fails.
            var skupinaDphSpropitneho = pohyb.SkupinaDPH;

            if (skupinaDphSpropitneho == null)
            {
                throw new InvalidOperationException(
                    $"Produkt '{KodProduktuSpropitne}' nema nastavenu skupinu DPH pro prodej.");
            }

            // The base is taken out of the gross tip. Example: tip 100 at 21 % gives 100 / 1.21 =
            // 82.64 base and 17.36 tax. At 0 % the whole tip is base.
            decimal sazbaSpropitneho = Convert.ToDecimal(skupinaDphSpropitneho.Sazba);
            decimal zakladSpropitneho = sazbaSpropitneho == 0m
                ? spropitne
                : AXMath.Round(spropitne / (1m + sazbaSpropitneho / 100m), 2);
            decimal danSpropitneho = spropitne - zakladSpropitneho;

            if (!souctyDph.TryGetValue(skupinaDphSpropitneho.Oid, out var soucetSpropitneho))
                soucetSpropitneho = (skupinaDphSpropitneho, 0m, 0m);

            soucetSpropitneho.Zaklad += zakladSpropitneho;
            soucetSpropitneho.Dan += danSpropitneho;
            souctyDph[skupinaDphSpropitneho.Oid] = soucetSpropitneho;

            celkemPolozekSDph += spropitne;
        }

        // VAT rows are rebuilt from the sums, and the item total is checked against base plus VAT
        // before payments are added.
        NastavManualniDphDotykacka(prodejka, souctyDph, datumDokladu, celkemPolozekSDph, celkemZaokrouhleni);

        // Deleted money logs are dropped, and only sale, refund or untyped transactions count as
        // payments.
        var platbyDokladu = dokladDotykacka.MoneyLogs?
            .Where(x => x != null && !x.IsDeleted.GetValueOrDefault())
            .Where(x => x.TransactionType is null or global::Dotykacka.TransactionType.SALE or global::Dotykacka.TransactionType.REFUND)
            .ToList() ?? [];

        if (platbyDokladu.Count > 0)
        {
            foreach (var platba in platbyDokladu)
            {
                // An unknown paymentTypeId is mapped to card payment.
                var dotykackaPaymentType = DejDotykackaPaymentType(platba.PaymentTypeId);
                SystemoveDruhyPlatbyEnum platidloPlatby =
                    DejPlatidloProDotykackaPaymentType(dotykackaPaymentType);

                if (!TryGetDruhPlatbyProdejky(druhyPlatebProdejek, radaProdejky.Oid, platidloPlatby, out int druhPlatbyOid))
                {
                    throw new InvalidOperationException(
                        $"Nenalezen druh platby prodejky pro platidlo '{platidloPlatby}' a radu prodejek OID {radaProdejky.Oid} " +
                        $"(Dotykacka paymentTypeId '{platba.PaymentTypeId}').");
                }

                var druhPlatby = prostor.GetObjectByKey<DruhPlatbyProdejky>(druhPlatbyOid)
                    ?? throw new InvalidOperationException($"Nenalezen druh platby prodejky OID {druhPlatbyOid}.");

                // An existing zero-amount row of the same kind is reused; otherwise a new row is
                // added. The amount includes the payment's tip. Example: 250 + 20 gives 270, or
                // -270 on a cancellation.
                var radekPlatby = prodejka.Platby.FirstOrDefault(x => x.Druh?.Oid == druhPlatbyOid && x.Castka == 0)
                    ?? new PlatbaProdejky(prostor) { Doklad = prodejka };

                if (!prodejka.Platby.Contains(radekPlatby))
                    prodejka.Platby.Add(radekPlatby);

                radekPlatby.Druh = druhPlatby;
                radekPlatby.Castka = NormalizujCastkuStornaDotykacka((platba.Amount ?? 0m) + (platba.TipAmount ?? 0m), jeStorno);
                radekPlatby.MenaKurz = 1f;
                radekPlatby.Poznamka = SestavPoznamkuPlatbyDotykacka(platba, dotykackaPaymentType);
            }
        }
        else
        {
            // Without money logs, a single payment for the order total is created in the series'
            // default kind. It is skipped only when the total is zero and no default kind exists;
            // with no default, the row has a null Druh.
            decimal celkemDokladu = NormalizujCastkuStornaDotykacka(dokladDotykacka.TotalValue ?? 0m, jeStorno);
            int? vychoziDruhPlatbyOid = DejVychoziDruhPlatbyProdejky(druhyPlatebProdejek, radaProdejky.Oid);

            if (celkemDokladu != 0m || vychoziDruhPlatbyOid.HasValue)
            {
                DruhPlatbyProdejky vychoziDruhPlatby = vychoziDruhPlatbyOid.HasValue
                    ? prostor.GetObjectByKey<DruhPlatbyProdejky>(vychoziDruhPlatbyOid.Value)
                    : null;

                var radekPlatby = prodejka.Platby.FirstOrDefault(
                    x => x.Druh?.Oid == vychoziDruhPlatbyOid && x.Castka == 0)
                    ?? new PlatbaProdejky(prostor) { Doklad = prodejka };

                if (!prodejka.Platby.Contains(radekPlatby))
                    prodejka.Platby.Add(radekPlatby);

                radekPlatby.Druh = vychoziDruhPlatby;
                radekPlatby.Castka = celkemDokladu;
                radekPlatby.MenaKurz = 1f;
                radekPlatby.Poznamka = "Dotykacka";
            }
        }

        // A failed save throws the data space's exception, or a generic one if that is null.
        if (!prostor.Save(true))
            throw prostor.Exception ?? new InvalidOperationException("Nepodarilo se ulozit prodejku z Dotykacky.");

        return prodejka.Oid;
    }

    /// <summary>
    /// Looks up the sales representative by Kod, which equals the remote employee id. If none
    /// exists, a new one is created in the document's data space and is stored by that space's
    /// save. A missing remote employee throws.
    /// </summary>
    private static async Task<ObchodniZastupce> DejNeboZalozObchodnihoZastupceDotykackaAsync(
        DatovyProstor<DodaciList> prostor,
        DotykackaApiClient client,
        long employeeId,
        CancellationToken cancellationToken)
    {
        string kod = employeeId.ToString(CultureInfo.InvariantCulture);

        var obchodniZastupce = prostor.Query<ObchodniZastupce>().FirstOrDefault(x => x.Kod == kod);

        if (obchodniZastupce != null)
            return obchodniZastupce;

        var zamestnanec = await NactiZamestnanceDotykackaNeboNullAsync(client, employeeId, cancellationToken);

        if (zamestnanec == null)
            throw new InvalidOperationException($"Zamestnanec Dotykacky ID '{kod}' nebyl nalezen.");

        obchodniZastupce = new ObchodniZastupce(prostor)
        {
            Kod = kod,
            Nazev = string.IsNullOrWhiteSpace(zamestnanec.Name)
                ? $"Dotykacka employee {kod}"
                : zamestnanec.Name!.Trim()
        };

        return obchodniZastupce;
    }

    /// <summary>
    /// Values within one day of DateTime.MinValue, including the fallback used for a missing import
    /// time, give no filter. Other values become UTC with milliseconds; ToUniversalTime treats a
    /// value of Unspecified kind as local time.
    /// </summary>
    private static string SestavFiltrProdejnichDokladuDotykacka(DateTime datumPoslednihoImportu)
    {
        if (datumPoslednihoImportu <= DateTime.MinValue.AddDays(1))
            return null;

        // Dotykacka porovnani s 'completed|gteq' v UTC 
        var utcPoslednihoImportu = datumPoslednihoImportu
            .ToUniversalTime()
            .ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);

        return $"completed|gteq|{utcPoslednihoImportu}";
    }

    /// <summary>
    /// The document number must parse as a long after trimming. Rows whose bounds enclose the
    /// number qualify, and a null bound is open. Rows with a lower bound win over fully open ones,
    /// then the higher lower bound, then the lower upper bound, then the lower Oid. Example: number
    /// 150 with A 100–200, B open and C 1–500 gives A.
    /// </summary>
    private static EshopMenaRada DejRaduProDokladDotykacka(
        DatovyProstor<DodaciList> prostor,
        int eshopOid,
        global::Dotykacka.Order dokladDotykacka)
    {
        if (!long.TryParse(dokladDotykacka.DocumentNumber?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long cisloDokladu))
        {
            throw new InvalidOperationException(
                $"Cislo dokladu Dotykacky '{dokladDotykacka.DocumentNumber}' nelze pouzit pro vyber rady podle intervalu.");
        }

        // Rows are filtered in memory after ToList because the interval test is not sent to the
        // database.
        return prostor.Query<EshopMenaRada>()
            .Where(x => x.Eshop.Oid == eshopOid)
            .Where(x => x.Rada != null)
            .ToList()
            .Where(x => (!x.RadaOd.HasValue || x.RadaOd.Value <= cisloDokladu) &&
                        (!x.RadaDo.HasValue || cisloDokladu <= x.RadaDo.Value))
            .OrderByDescending(x => x.RadaOd.HasValue) // interval před výchozí prázdnou
            .ThenByDescending(x => x.RadaOd ?? long.MinValue)
            .ThenBy(x => x.RadaDo ?? long.MaxValue)
            .ThenBy(x => x.Oid)
            .FirstOrDefault()
            ?? throw new InvalidOperationException(
                $"Nenalezena rada pro doklad Dotykacky cislo '{dokladDotykacka.DocumentNumber}' v intervalech EshopMenaRada.");
    }

    /// <summary>
    /// Turns the row's series into the series for DodaciList in the accounting year of the document
    /// date. A missing series, series code, year or matching series each throws with its own
    /// message.
    /// </summary>
    private static RadaDokladu DejRaduProdejkyProDatum(
        DatovyProstor<DodaciList> prostor,
        EshopMenaRada radaEshopu,
        string cisloDokladuDotykacky,
        DateTime datumDokladu)
    {
        var radaProdejky = radaEshopu.Rada
            ?? throw new InvalidOperationException(
                $"Pro cislo dokladu Dotykacky '{cisloDokladuDotykacky}' neni na EshopMenaRada OID {radaEshopu.Oid} vyplnena rada.");

        string kodRady = radaProdejky.Rada?.Trim();
        if (string.IsNullOrWhiteSpace(kodRady))
        {
            throw new InvalidOperationException(
                $"Na rade OID {radaProdejky.Oid} vybrane z EshopMenaRada OID {radaEshopu.Oid} neni vyplnen kod rady.");
        }

        var ucetniRok = UcetniRok.DejRokProDatum(datumDokladu.Date, prostor)
            ?? throw new InvalidOperationException(
                $"Nenalezen ucetni rok pro datum dokladu {datumDokladu:d}.");

        return RadaDokladu.DejRadu(typeof(DodaciList), ucetniRok, kodRady, prostor)
            ?? throw new InvalidOperationException(
                $"Nenalezena rada prodejek '{kodRady}' pro ucetni rok '{ucetniRok}' a doklad Dotykacky cislo '{cisloDokladuDotykacky}'.");
    }

    /// <summary>
    /// The series-specific entry is tried first; if none exists, the entry with a null series for
    /// the same Platidlo is used.
    /// </summary>
    private static bool TryGetDruhPlatbyProdejky(
        IReadOnlyDictionary<(int? RadaProdejekOid, SystemoveDruhyPlatbyEnum Platidlo), int> druhyPlatebProdejek,
        int radaProdejkyOid,
        SystemoveDruhyPlatbyEnum platidlo,
        out int druhPlatbyOid)
    {
        if (druhyPlatebProdejek.TryGetValue((radaProdejkyOid, platidlo), out druhPlatbyOid))
        {
            return true;
        }

        return druhyPlatebProdejek.TryGetValue((null, platidlo), out druhPlatbyOid);
    }

    /// <summary>
    /// Lowest-Oid kind for the series, else lowest-Oid kind without a series, else null.
    /// FirstOrDefault over int? gives null on an empty sequence.
    /// </summary>
    private static int? DejVychoziDruhPlatbyProdejky(
        IReadOnlyDictionary<(int? RadaProdejekOid, SystemoveDruhyPlatbyEnum Platidlo), int> druhyPlatebProdejek,
        int radaProdejkyOid)
    {
        int? druhPlatbyOid = druhyPlatebProdejek
            .Where(x => x.Key.RadaProdejekOid == radaProdejkyOid)
            .OrderBy(x => x.Value)
            .Select(x => (int?)x.Value)
            .FirstOrDefault();

        if (druhPlatbyOid.HasValue)
        {
            return druhPlatbyOid;
        }

        return druhyPlatebProdejek
            .Where(x => x.Key.RadaProdejekOid == null)
            .OrderBy(x => x.Value)
            .Select(x => (int?)x.Value)
            .FirstOrDefault();
    }

    /// <summary>
    /// The id and number may be null; they are printed empty so that logging itself cannot throw.
    /// </summary>
    private static void ZalogujChybuImportuDokladuDotykacka(
    global::Dotykacka.Order dokladDotykacka,
    Exception ex)
    {
        string dotykackaId = dokladDotykacka?.Id?.ToString(CultureInfo.InvariantCulture) ?? "";
        string cisloDokladu = dokladDotykacka?.DocumentNumber ?? "";

        SupervisorCore.LogException(
            new Exception(
                $"Import prodejky z Dotykacky preskocil doklad ID '{dotykackaId}', cislo '{cisloDokladu}'. {ex.Message}",
                ex),
            LogSeverityEnum.Error);
    }

    /// <summary>
    /// When both totals are present they must agree to 0.01, so a rounding item carries no VAT. The
    /// value with VAT is preferred, then the value without, then 0.
    /// </summary>
    private static decimal DejZaokrouhleniDotykacka(global::Dotykacka.OrderItem polozka)
    {
        if (polozka.TotalPriceWithVat.HasValue && polozka.TotalPriceWithoutVat.HasValue)
        {
            decimal rozdil = AXMath.Round(
                polozka.TotalPriceWithVat.Value - polozka.TotalPriceWithoutVat.Value,
                2);

            if (rozdil != 0m)
            {
                throw new InvalidOperationException(
                    $"Polozka zaokrouhleni Dotykacky ID '{polozka.Id}' ma rozdil mezi cenou s DPH a bez DPH {rozdil:n2}.");
            }
        }

        return polozka.TotalPriceWithVat
            ?? polozka.TotalPriceWithoutVat
            ?? 0m;
    }


    /// <summary>
    /// For cancellations every amount is forced negative whatever its sign. Example: 50 or -50 both
    /// give -50; other documents pass through unchanged.
    /// </summary>
    private static decimal NormalizujCastkuStornaDotykacka(decimal castka,
        bool jeStorno)
    {
        return jeStorno
            ? -Math.Abs(castka)
            : castka;
    }
    /// <summary>
    /// Cancelled items are imported only on orders that are themselves cancelled or are
    /// cancellations, so the reversal lines appear there.
    /// </summary>
    private static bool MaSeImportovatPolozkaDotykacka(global::Dotykacka.Order doklad,
        global::Dotykacka.OrderItem polozka)
    {
        if (polozka == null || polozka.IsDeleted == true)
            return false;

        if (polozka.CanceledAt.HasValue)
        {
            return doklad?.IsCanceled == true || doklad?.IsCancellation == true;
        }

        return true;
    }
    /// <summary>
    /// Null returns false here, and the import rule then rejects it. Skipping zero quantities also
    /// keeps later per-unit division from dividing by zero.
    /// </summary>
    private static bool MaSePreskocitPolozkaDotykacka(global::Dotykacka.OrderItem polozka)
    {
        if (polozka == null)
            return false;

        return polozka.Quantity == 0m || polozka.IsParked == true;
    }
    /// <summary>
    /// Gives both reasons when both apply, joined by " a ".
    /// </summary>
    private static void ZalogujPreskoceniPolozkyDotykacka(
        global::Dotykacka.Order doklad,
        global::Dotykacka.OrderItem polozka)
    {
        var duvody = new List<string>();

        if (polozka.Quantity == 0m)
            duvody.Add("mnozstvi je 0");

        if (polozka.IsParked == true)
            duvody.Add("parked je true");

        string idDokladu = doklad?.Id?.ToString(CultureInfo.InvariantCulture) ?? "";
        string cisloDokladu = doklad?.DocumentNumber ?? "";

        string idPolozky = polozka.Id?.ToString(CultureInfo.InvariantCulture) ?? "";
        string nazevPolozky = polozka.Name ?? "";

        string duvodText = string.Join(" a ", duvody);

        string zprava =
            $"Import prodejky z Dotykacky preskocil polozku ID '{idPolozky}', nazev '{nazevPolozky}', " +
            $"na dokladu ID '{idDokladu}', cislo '{cisloDokladu}'. Duvod: {duvodText}.";

        SupervisorCore.LogEvent("Import prodejek z Dotykacky", zprava, LogSeverityEnum.Info);
    }

    /// <summary>
    /// A missing discount counts as 0; values outside 0 to 100 fail the document.
    /// </summary>
    private static decimal DejSlevuProcentaDotykacka(global::Dotykacka.OrderItem polozka)
    {
        decimal sleva = polozka.DiscountPercent ?? 0m;

        if (sleva < 0m || sleva > 100m)
        {
            throw new InvalidOperationException(
                $"Polozka Dotykacky ID '{polozka.Id}' ma neplatnou slevu {sleva:n4} %.");
        }

        return sleva;
    }

    /// <summary>
    /// UnitPriceWithVat is used when present. Otherwise the unit price is total divided by
    /// quantity, and with a discount the discount is reversed. Example: total 90, quantity 2, 10 %
    /// gives 45 / 0.9 = 50. A 100 % discount cannot be reversed, so it throws.
    /// </summary>
    private static decimal DejJednotkovouCenuPredSlevouDotykacka(
        global::Dotykacka.OrderItem polozka,
        decimal mnozstvi,
        decimal celkemSDph,
        decimal slevaProcent)
    {
        if (polozka.UnitPriceWithVat.HasValue)
        {
            return polozka.UnitPriceWithVat.Value;
        }

        decimal cenaZaJednotkuSDph = celkemSDph / mnozstvi;

        // With no discount, the billed unit price is preferred over the computed one.
        if (slevaProcent == 0m)
        {
            return polozka.BilledUnitPriceWithVat
                ?? cenaZaJednotkuSDph;
        }

        if (slevaProcent == 100m)
        {
            throw new InvalidOperationException(
                $"Polozka Dotykacky ID '{polozka.Id}' ma slevu 100 %, ale nema unitPriceWithVat pro urceni puvodni ceny.");
        }

        return cenaZaJednotkuSDph / (1m - slevaProcent / 100m);
    }

    /// <summary>
    /// Candidates must match the place of supply, be valid on the date and have a rate within
    /// 0.0001 of the item's rate. The preferred group wins if it is among them; otherwise exactly
    /// one candidate must remain, or the error lists all of them.
    /// </summary>
    private static SkupinaDPH DejSkupinuDphProPolozkuDotykacka(
        IReadOnlyCollection<SkupinaDPH> skupinyDph,
        SkupinaDPH preferovanaSkupina,
        MistoPlneniDPHEnum mistoPlneni,
        DateTime datum,
        global::Dotykacka.OrderItem polozka)
    {
        decimal sazba = DejSazbuDphProcentaDotykacka(polozka);

        var kandidati = skupinyDph
            .Where(x => x.MistoPlneni == mistoPlneni &&
                x.PlatnaOd <= datum &&
                x.PlatnaDo >= datum &&
                Math.Abs(Convert.ToDecimal(x.Sazba) - sazba) < 0.0001m)
            .OrderByDescending(x => x.PlatnaOd)
            .ThenBy(x => x.Oid)
            .ToList();

        if (preferovanaSkupina != null && kandidati.Any(x => x.Oid == preferovanaSkupina.Oid))
        {
            return preferovanaSkupina;
        }

        if (kandidati.Count == 1)
        {
            return kandidati[0];
        }

        string moznosti = kandidati.Count == 0
            ? "zadny"
            : string.Join(", ", kandidati.Select(x => $"{x.Oid}:{x.Kod}"));

        throw new InvalidOperationException(
            $"Pro polozku Dotykacky ID '{polozka.Id}' se sazbou DPH {sazba:n4} % nebyla nalezena jednoznacna skupina DPH " +
            $"pro misto plneni '{mistoPlneni}' a datum {datum:d}. Kandidati: {moznosti}.");
    }

    /// <summary>
    /// Accepts three forms of rate. Example: 1.21 gives 21, 0.15 gives 15 and 21 stays 21. A value
    /// of exactly 1 falls in the first range and gives 0.
    /// </summary>
    private static decimal DejSazbuDphProcentaDotykacka(global::Dotykacka.OrderItem polozka)
    {
        if (!polozka.Vat.HasValue)
        {
            throw new InvalidOperationException(
                $"Polozka Dotykacky ID '{polozka.Id}' nema sazbu DPH.");
        }

        decimal sazba = polozka.Vat.Value;

        if (sazba >= 1m && sazba <= 2m)
            return AXMath.Round((sazba - 1m) * 100m, 4);

        if (sazba >= 0m && sazba < 1m)
            return AXMath.Round(sazba * 100m, 4);

        return AXMath.Round(sazba, 4);
    }

    /// <summary>
    /// Switches the document to manual VAT, deletes existing VAT rows not tied to a DokladZaloha,
    /// and adds one row per group, ordered by rate then Oid. After recalculation, base plus VAT
    /// must equal the item total to 0.01, or the document fails before it is saved.
    /// </summary>
    private static void NastavManualniDphDotykacka(
        DodaciList prodejka,
        IReadOnlyDictionary<int, (SkupinaDPH SkupinaDph, decimal Zaklad, decimal Dan)> souctyDph,
        DateTime datum,
        decimal celkemPolozekSDph,
        decimal castkaZaokrouhleni)
    {
        prodejka.ManualniKorekceDPH = true;

        foreach (var existujiciRadek in prodejka.RadkyDPH.ToList().Where(x => x.DokladZaloha == null))
        {
            existujiciRadek.Delete();
        }

        foreach (var souctDph in souctyDph.Values.OrderBy(x => x.SkupinaDph.Sazba).ThenBy(x => x.SkupinaDph.Oid))
        {
            var radekDph = new RadekDPH(prodejka.Session)
            {
                Datum = datum,
                SkupinaDPH = souctDph.SkupinaDph,
                ZakladCM = souctDph.Zaklad,
                DanPovinnostCM = souctDph.Dan,
                DanOdpocetCM = 0m,
                CelkemCM = souctDph.Zaklad + souctDph.Dan
            };

            prodejka.RadkyDPH.Add(radekDph);
        }

        prodejka.PrepoctiDoklad();
        prodejka.CastkaZaokrouhleni = castkaZaokrouhleni;

        // The rounding is set after recalculation and is not part of this total, so the check
        // compares items against base plus VAT only.
        decimal celkemDokladu = prodejka.CastkaBezDPH + prodejka.CastkaDPH;
        decimal rozdil = AXMath.Round(celkemPolozekSDph - celkemDokladu, 2);

        if (rozdil != 0m)
        {
            throw new InvalidOperationException(
                $"Kontrola DPH Dotykacky nesouhlasi. Polozky s DPH: {celkemPolozekSDph:n2}, " +
                $"zaklad a DPH v APLEXu: {celkemDokladu:n2}, rozdil: {rozdil:n2}.");
        }
    }

    /// <summary>
    /// Ids missing from the table get a placeholder named "Unknown" with card payment.
    /// </summary>
    private static DotykackaPaymentType DejDotykackaPaymentType(long? paymentTypeId)
    {
        if (paymentTypeId.HasValue &&
            DotykackaPaymentTypes.TryGetValue(paymentTypeId.Value, out var paymentType))
        {
            return paymentType;
        }

        return new DotykackaPaymentType(
            paymentTypeId,
            "Unknown",
            SystemoveDruhyPlatbyEnum.Platební_karta);
    }

    /// <summary>
    /// The name test runs only when Platidlo is null. Every instance built in this class has
    /// Platidlo set, so the name test applies only to other instances.
    /// </summary>
    private static SystemoveDruhyPlatbyEnum DejPlatidloProDotykackaPaymentType(
        DotykackaPaymentType paymentType)
    {
        if (paymentType?.Platidlo != null)
            return paymentType.Platidlo.Value;

        string name = paymentType?.Name ?? "";

        if (name.IndexOf("cash", StringComparison.OrdinalIgnoreCase) >= 0)
            return SystemoveDruhyPlatbyEnum.Hotovost;

        if (name.IndexOf("voucher", StringComparison.OrdinalIgnoreCase) >= 0 ||
            name.IndexOf("meal", StringComparison.OrdinalIgnoreCase) >= 0 ||
            name.IndexOf("check", StringComparison.OrdinalIgnoreCase) >= 0 ||
            name.IndexOf("gift", StringComparison.OrdinalIgnoreCase) >= 0 ||
            name.IndexOf("multisport", StringComparison.OrdinalIgnoreCase) >= 0)
            return SystemoveDruhyPlatbyEnum.Poukázky;

        return SystemoveDruhyPlatbyEnum.Platební_karta;
    }

    private static string SestavPoznamkuPlatbyDotykacka(
        global::Dotykacka.MoneyLog moneyLog,
        DotykackaPaymentType paymentType)
    {
        string poznamka = "Dotykacka: " + (paymentType?.Name ?? "Unknown");

        if (moneyLog?.Id != null)
            poznamka += ", moneyLog " + moneyLog.Id.Value.ToString(CultureInfo.InvariantCulture);

        if (!string.IsNullOrWhiteSpace(moneyLog?.Note))
            poznamka += ", " + moneyLog.Note;

        return poznamka;
    }

    /// <summary>
    /// Fixed table of paymentTypeId to display name and local payment kind, read only through
    /// DejDotykackaPaymentType.
    /// </summary>
    private static readonly IReadOnlyDictionary<long, DotykackaPaymentType> DotykackaPaymentTypes =
    new Dictionary<long, DotykackaPaymentType>
    {
        [900000001] = new(900000001, "Cash", SystemoveDruhyPlatbyEnum.Hotovost),
        [900000002] = new(900000002, "Credit card", SystemoveDruhyPlatbyEnum.Platební_karta),
        [900000003] = new(900000003, "Check", SystemoveDruhyPlatbyEnum.Poukázky),
        [900000004] = new(900000004, "Meal voucher", SystemoveDruhyPlatbyEnum.Poukázky),
        [900000009] = new(900000009, "Bank transfer", SystemoveDruhyPlatbyEnum.Platební_karta),
        [900000010] = new(900000010, "Electronic food vouchers", SystemoveDruhyPlatbyEnum.Poukázky),
        [900000011] = new(900000011, "Gift card/Voucher", SystemoveDruhyPlatbyEnum.Poukázky),
        [900000012] = new(900000012, "Write-off", SystemoveDruhyPlatbyEnum.Platební_karta),
        [900000014] = new(900000014, "SumUp", SystemoveDruhyPlatbyEnum.Platební_karta),
        [900000016] = new(900000016, "Uber Eats", SystemoveDruhyPlatbyEnum.Platební_karta),
        [900000017] = new(900000017, "Vyzvednisi Online", SystemoveDruhyPlatbyEnum.Platební_karta),
        [900000018] = new(900000018, "QR code", SystemoveDruhyPlatbyEnum.Platební_karta),
        [900000019] = new(900000019, "Online", SystemoveDruhyPlatbyEnum.Platební_karta),
        [900000020] = new(900000020, "Room", SystemoveDruhyPlatbyEnum.Platební_karta),
        [900000021] = new(900000021, "Cash machine", SystemoveDruhyPlatbyEnum.Hotovost),
        [900000022] = new(900000022, "Multisport", SystemoveDruhyPlatbyEnum.Poukázky),

        [901000001] = new(901000001, "Qerko", SystemoveDruhyPlatbyEnum.Platební_karta),
        [901000002] = new(901000002, "Corrency", SystemoveDruhyPlatbyEnum.Poukázky),
        [901000003] = new(901000003, "Bolt Food", SystemoveDruhyPlatbyEnum.Platební_karta),
        [901000004] = new(901000004, "Wolt", SystemoveDruhyPlatbyEnum.Platební_karta),
        [901000005] = new(901000005, "Speedlo", SystemoveDruhyPlatbyEnum.Platební_karta),
        [901000006] = new(901000006, "Choice QR", SystemoveDruhyPlatbyEnum.Platební_karta),
        [901000007] = new(901000007, "Previo", SystemoveDruhyPlatbyEnum.Platební_karta),
        [901000008] = new(901000008, "Foodora", SystemoveDruhyPlatbyEnum.Platební_karta),
        [901000009] = new(901000009, "Foodora (cash)", SystemoveDruhyPlatbyEnum.Hotovost),
        [901000010] = new(901000010, "Slevomat", SystemoveDruhyPlatbyEnum.Poukázky),
        [901000011] = new(901000011, "Zlavomat", SystemoveDruhyPlatbyEnum.Poukázky),
        [901000012] = new(901000012, "Pyszne", SystemoveDruhyPlatbyEnum.Platební_karta),
        [901000013] = new(901000013, "Glovo", SystemoveDruhyPlatbyEnum.Platební_karta),
        [901000014] = new(901000014, "Apetigo", SystemoveDruhyPlatbyEnum.Platební_karta),
        [901000015] = new(901000015, "Bistro.sk", SystemoveDruhyPlatbyEnum.Poukázky)
    };

    /// <summary>
    /// Immutable pairing of a remote payment type id, its name and the local payment kind.
    /// </summary>
    private sealed class DotykackaPaymentType
    {
        public DotykackaPaymentType(long? id, string name, SystemoveDruhyPlatbyEnum? platidlo)
        {
            Id = id;
            Name = name;
            Platidlo = platidlo;
        }

        public long? Id { get; }

        public string Name { get; }

        public SystemoveDruhyPlatbyEnum? Platidlo { get; }
    }


    /// <summary>
    /// Builds the outgoing product description. Prices come from the given price list at the
    /// current time, or zeros when none is valid. VAT is sent as a multiplier: SazbaDPH 21 gives
    /// 22, which NormalizujVat turns into 1.21. The Weighable flag is removed, and the name is cut
    /// to 255 characters.
    /// </summary>
    public static DotykackaProduktDto MapujProdukt(
        Produkt produkt,
        Cenik cenikDotykacka,
        long defaultCategoryId)
    {
        if (produkt == null)
            throw new ArgumentNullException(nameof(produkt));

        if (cenikDotykacka == null)
            throw new ArgumentNullException(nameof(cenikDotykacka));

        var ceny = DejCenyProduktu(produkt, cenikDotykacka, DateTime.Now);

        decimal bezDph = ceny.bezDph;
        decimal sDph = ceny.sDph;

        decimal vat = NormalizujVat(1m + (decimal)produkt.SazbaDPH);
        var slevaNaProdukt = produkt.SlevaNaProduktAkce;

        var flags = DejPodporovaneDotykackaFlags(produkt.DotykackaFlags);

        return new DotykackaProduktDto
        {
            ExternalId = produkt.Oid.ToString(CultureInfo.InvariantCulture),
            Ean = SestavEanSeznam(produkt),
            Plu = SestavPluSeznam(produkt),
            CategoryId = defaultCategoryId,
            Deleted = false,
            DiscountPercent = slevaNaProdukt?.Sleva ?? 0m,
            DiscountPermitted = !produkt.NeuplatnovatSlevu,
            Display = produkt.JePlatny,
            Name = Zkrat(produkt.Nazev, 255),
            PriceWithoutVat = bezDph,
            PriceWithVat = sDph,
            Unit = produkt.Jednotka?.Kod,
            Vat = vat,

            Flags = (int)flags,
            HexColor = "#FFFFFF",
            OnSale = slevaNaProdukt?.OnSale ?? false,
            Packaging = 1m,
            Points = 0,
            RequiresPriceEntry = flags.HasFlag(DotykackaProduktFlagsEnum.RequiresPriceEntry),
            StockDeduct = false,
            StockOverdraft = "ALLOW"
        };
    }

    /// <summary>
    /// Clears only the Weighable bit and leaves the others as they are.
    /// </summary>
    private static DotykackaProduktFlagsEnum DejPodporovaneDotykackaFlags(DotykackaProduktFlagsEnum flags)
    {
        return flags & ~DotykackaProduktFlagsEnum.Weighable;
    }

    /// <summary>
    /// Converts the description into a client Product for creation. NormalizujVat leaves a
    /// multiplier between 1 and 2 unchanged, so calling it again here keeps 1.21 as 1.21.
    /// </summary>
    private static Dotykacka.Product MapujProduktProApiClient(Produkt produkt, Cenik cenikDotykacka,
        long? defaultCategoryId)
    {
        var dtoProdukt = MapujProdukt(produkt, cenikDotykacka, defaultCategoryId ?? 0);

        return new Dotykacka.Product
        {
            ExternalId = dtoProdukt.ExternalId,
            Eans = dtoProdukt.Ean,
            Plus = dtoProdukt.Plu,
            CategoryId = defaultCategoryId ?? 0,
            IsDeleted = false,
            DiscountPercent = dtoProdukt.DiscountPercent.ToString(CultureInfo.InvariantCulture),
            IsDiscountable = dtoProdukt.DiscountPermitted,
            ShouldBeDisplayed = dtoProdukt.Display,
            Flags = dtoProdukt.Flags,
            HexColor = dtoProdukt.HexColor ?? "#FFFFFF",
            Name = dtoProdukt.Name,
            IsOnSale = dtoProdukt.OnSale,
            Packaging = (double?)dtoProdukt.Packaging ?? 1d,
            Points = dtoProdukt.Points,
            PriceWithVat = dtoProdukt.PriceWithVat,
            PriceWithoutVat = dtoProdukt.PriceWithoutVat,
            RequiresPriceEntry = dtoProdukt.RequiresPriceEntry,
            IsStockDeductable = dtoProdukt.StockDeduct,
            StockOverdraft = MapujStockOverdraft(dtoProdukt.StockOverdraft),
            Unit = MapujJednotku(dtoProdukt.Unit),
            Vat = (double)NormalizujVat(dtoProdukt.Vat)
        };
    }

    /// <summary>
    /// Overwrites the fetched remote product with local values in place. The only field it keeps is
    /// a non-empty remote HexColor, so colours set remotely survive updates.
    /// </summary>
    private static void AktualizujProduktZAplexu(
        Dotykacka.Product apiProdukt,
        Produkt torravioProdukt,
        Cenik cenikDotykacka,
        long categoryId)
    {
        var dtoProdukt = MapujProdukt(torravioProdukt, cenikDotykacka, categoryId);

        apiProdukt.CategoryId = categoryId;
        apiProdukt.Name = dtoProdukt.Name;
        apiProdukt.Eans = dtoProdukt.Ean;
        apiProdukt.Plus = dtoProdukt.Plu;
        apiProdukt.IsDeleted = false;
        apiProdukt.DiscountPercent = dtoProdukt.DiscountPercent.ToString(CultureInfo.InvariantCulture);
        apiProdukt.IsDiscountable = dtoProdukt.DiscountPermitted;
        apiProdukt.ShouldBeDisplayed = dtoProdukt.Display;
        apiProdukt.Flags = dtoProdukt.Flags;
        apiProdukt.HexColor = !string.IsNullOrWhiteSpace(apiProdukt.HexColor)
            ? apiProdukt.HexColor
            : dtoProdukt.HexColor ?? "#FFFFFF";
        apiProdukt.IsOnSale = dtoProdukt.OnSale;
        apiProdukt.Packaging = (double?)dtoProdukt.Packaging ?? 1d;
        apiProdukt.Points = dtoProdukt.Points;
        apiProdukt.PriceWithVat = dtoProdukt.PriceWithVat;
        apiProdukt.PriceWithoutVat = dtoProdukt.PriceWithoutVat;
        apiProdukt.RequiresPriceEntry = dtoProdukt.RequiresPriceEntry;
        apiProdukt.IsStockDeductable = dtoProdukt.StockDeduct;
        apiProdukt.StockOverdraft = MapujStockOverdraft(dtoProdukt.StockOverdraft);
        apiProdukt.Unit = MapujJednotku(dtoProdukt.Unit);
        apiProdukt.Vat = (double)NormalizujVat(dtoProdukt.Vat);
    }

    /// <summary>
    /// Uses the same period rule as the export query: PlatnyOd against the full time, PlatnyDo
    /// against midnight. A missing price gives zeros.
    /// </summary>
    private static (decimal bezDph, decimal sDph) DejCenyProduktu(
        Produkt produkt,
        Cenik cenik,
        DateTime datum)
    {
        if (datum == DateTime.MinValue)
            datum = DateTime.Now;

        var cenaProduktu = produkt.Session.Query<CenaProduktu>()
            .FirstOrDefault(x =>
                x.Produkt.Oid == produkt.Oid &&
                x.CenikNaObdobi.Cenik.Oid == cenik.Oid &&
                x.CenikNaObdobi.PlatnyOd <= datum &&
                x.CenikNaObdobi.PlatnyDo >= datum.Date);

        if (cenaProduktu == null)
            return (0m, 0m);

        return (cenaProduktu.CenaBezDph, cenaProduktu.CenaSDph);
    }
    /// <summary>
    /// The main category is preferred, then the first category; a category missing from the map
    /// gives the default.
    /// </summary>
    private static long DejCategoryId(
        Produkt produkt,
        IReadOnlyDictionary<int, long> mapaKategorii,
        long defaultCategoryId)
    {
        var kategorie = produkt.HlavniKategorie ?? produkt.PrvniKategorie;

        if (kategorie != null && mapaKategorii.TryGetValue(kategorie.Oid, out long dotypocategoryId))
            return dotypocategoryId;

        return defaultCategoryId;
    }

    /// <summary>
    /// Walks each product's category up through its parents. The dictionary keeps each category
    /// once even when many products share ancestors.
    /// </summary>
    private static List<KategorieProduktu> DejKategorieProduktuProExport(IEnumerable<Produkt> produkty)
    {
        var kategorie = new Dictionary<int, KategorieProduktu>();

        foreach (var produkt in produkty)
        {
            var aktualni = produkt.HlavniKategorie ?? produkt.PrvniKategorie;

            while (aktualni != null)
            {
                kategorie[aktualni.Oid] = aktualni;
                aktualni = aktualni.Parent;
            }
        }

        return [.. kategorie.Values];
    }

    /// <summary>
    /// A new remote category starts visible and not deleted, with white colour; a sort order of 0
    /// or less is sent as null.
    /// </summary>
    private static Dotykacka.Category MapujKategoriiProApiClient(KategorieProduktu kategorie)
    {
        return new Dotykacka.Category
        {
            ExternalId = kategorie.Oid.ToString(CultureInfo.InvariantCulture),
            Name = Zkrat(kategorie.Nazev ?? "", 255),
            IsDisplayed = true,
            IsDeleted = false,
            Flags = 0,
            SortOrder = kategorie.Poradi > 0 ? kategorie.Poradi : null,
            HexColor = "#FFFFFF"
        };
    }

    /// <summary>
    /// Also sets the parent id, so the same call serves both creation and update.
    /// </summary>
    private static void AktualizujKategoriiZAplexu(
        Dotykacka.Category apiKategorie,
        KategorieProduktu torravioKategorie,
        long? parentDotykackaId)
    {
        apiKategorie.ExternalId = torravioKategorie.Oid.ToString(CultureInfo.InvariantCulture);
        apiKategorie.Name = Zkrat(torravioKategorie.Nazev ?? "", 255);
        apiKategorie.IsDisplayed = true;
        apiKategorie.IsDeleted = false;
        apiKategorie.Flags = 0;
        apiKategorie.SortOrder = torravioKategorie.Poradi > 0 ? torravioKategorie.Poradi : null;
        apiKategorie.HexColor = "#FFFFFF";
        apiKategorie.ParentCategoryId = parentDotykackaId;
    }

    /// <summary>
    /// Indexes remote categories by ExternalId, keeping the first for duplicates, and walks local
    /// categories parent-first. Each parent's remote id is therefore known when its children are
    /// handled; a parent outside the list gives a null parent. Existing categories are optionally
    /// updated, missing ones are created, and the result maps local Oid to remote id.
    /// </summary>
    private static async Task<Dictionary<int, long>> SynchronizujKategorieInternAsync(
        DotykackaApiClient client,
        List<KategorieProduktu> torravioKategorie,
        CancellationToken cancellationToken,
        bool aktualizovatExistujici = true)
    {
        if (torravioKategorie.Count == 0)
            return [];

        var existujici = await NactiKategorieDotykackaNeboPrazdneAsync(client, filter: null, cancellationToken);
        var mapaPodleExternalId = existujici
            .Where(x => !string.IsNullOrWhiteSpace(x?.ExternalId) && x.Id.HasValue)
            .GroupBy(x => x.ExternalId!)
            .Select(g => g.First())
            .ToDictionary(x => x.ExternalId!);

        var mapaDotykackaId = new Dictionary<int, long>();

        foreach (var kategorie in SeradTopologicky(torravioKategorie))
        {
            // Checked once per category, before any API call for it.
            cancellationToken.ThrowIfCancellationRequested();

            long? parentDotykackaId = kategorie.Parent != null &&
                mapaDotykackaId.TryGetValue(kategorie.Parent.Oid, out long parentId)
                ? parentId
                : null;

            string extId = kategorie.Oid.ToString(CultureInfo.InvariantCulture);

            if (mapaPodleExternalId.TryGetValue(extId, out var existujiciKategorie) &&
                existujiciKategorie.Id.HasValue)
            {
                if (aktualizovatExistujici)
                {
                    await AktualizujKategoriiDotykackaSRetryAsync(client,
                        existujiciKategorie.Id!.Value,
                        x => AktualizujKategoriiZAplexu(x, kategorie, parentDotykackaId),
                        cancellationToken);
                }

                mapaDotykackaId[kategorie.Oid] = existujiciKategorie.Id.Value;
                continue;
            }

            var novaKategorie = MapujKategoriiProApiClient(kategorie);
            AktualizujKategoriiZAplexu(novaKategorie, kategorie, parentDotykackaId);

            var vytvorena = await client.Categories.CreateAsync([novaKategorie], cancellationToken);

            if (vytvorena == null || vytvorena.Count == 0 || !vytvorena[0].Id.HasValue)
            {
                throw new InvalidOperationException(
                    $"Kategorie '{kategorie.Nazev}' (OID {kategorie.Oid}) nebyla v Dotykacce vytvorena.");
            }

            mapaDotykackaId[kategorie.Oid] = vytvorena[0].Id!.Value;
        }

        return mapaDotykackaId;
    }


    #region Pomocne funkce
    /// <summary>
    /// Depth-first: a category's parent is added first, but only when that parent is in the list.
    /// The set of added Oids stops duplicates and repeated visits.
    /// </summary>
    private static List<KategorieProduktu> SeradTopologicky(List<KategorieProduktu> kategorie)
    {
        var mnozinaOid = kategorie.Select(k => k.Oid).ToHashSet();
        var vysledek = new List<KategorieProduktu>(kategorie.Count);
        var pridane = new HashSet<int>();

        void Pridej(KategorieProduktu k)
        {
            if (!pridane.Add(k.Oid)) return;

            if (k.Parent != null && mnozinaOid.Contains(k.Parent.Oid))
                Pridej(k.Parent);

            vysledek.Add(k);
        }

        foreach (var k in kategorie) Pridej(k);

        return vysledek;
    }
    /// <summary>
    /// Turns several input forms into a multiplier rounded to four places. Example: 22 gives 1 +
    /// 21/100 = 1.21, 2.5 gives 1.025, 0.21 gives 1.21 and 1.15 stays 1.15.
    /// </summary>
    private static decimal NormalizujVat(decimal vat)
    {
        if (vat > 3m)
            return Math.Round(1m + (vat - 1m) / 100m, 4);

        if (vat > 2m)
            return Math.Round(1m + vat / 100m, 4);

        if (vat < 1m)
            return Math.Round(1m + vat, 4);

        return Math.Round(vat, 4);
    }

    /// <summary>
    /// The id line is always added, and empty lines are removed before joining with new lines.
    /// </summary>
    private static string SestavPoznamkuDotykacka(global::Dotykacka.Order doklad)
    {
        var poznamky = new List<string>();

        poznamky.Add("Dotykacka ID: " + doklad.Id?.ToString(CultureInfo.InvariantCulture));

        if (!string.IsNullOrWhiteSpace(doklad.DocumentNumber))
            poznamky.Add("Cislo dokladu: " + doklad.DocumentNumber);

        if (doklad.IsCancellation)
        {
            poznamky.Add("Storno doklad Dotykacky");

            if (doklad.SourceOrderId.HasValue)
                poznamky.Add("Puvodni Dotykacka ID: " + doklad.SourceOrderId.Value.ToString(CultureInfo.InvariantCulture));
        }

        if (!string.IsNullOrWhiteSpace(doklad.Note))
            poznamky.Add(doklad.Note);

        return string.Join(Environment.NewLine, poznamky.Where(x => !string.IsNullOrWhiteSpace(x)));
    }

    private static string SestavPoznamkuRadkuDotykacka(global::Dotykacka.OrderItem polozka)
    {
        var poznamky = new List<string>();

        if (!string.IsNullOrWhiteSpace(polozka.Name))
            poznamky.Add(polozka.Name);

        if (!string.IsNullOrWhiteSpace(polozka.Note))
            poznamky.Add(polozka.Note);

        if (polozka.Id.HasValue)
            poznamky.Add("Dotykacka polozka ID: " + polozka.Id.Value.ToString(CultureInfo.InvariantCulture));

        return string.Join(Environment.NewLine, poznamky.Where(x => !string.IsNullOrWhiteSpace(x)));
    }

    /// <summary>
    /// Any text other than the three known values maps to null.
    /// </summary>
    private static StockOverdraft? MapujStockOverdraft(string stockOverdraft)
    {
        return stockOverdraft switch
        {
            "WARN" => StockOverdraft.WARN,
            "DISABLE" => StockOverdraft.DISABLE,
            "ALLOW" => StockOverdraft.ALLOW,
            _ => null
        };
    }

    /// <summary>
    /// Matching is case-insensitive after trimming; unknown or empty codes give null.
    /// </summary>
    private static Unit? MapujJednotku(string kodJednotky)
    {
        if (string.IsNullOrWhiteSpace(kodJednotky))
        {
            return null;
        }

        return kodJednotky.Trim().ToLowerInvariant() switch
        {
            "ks" or "pc" or "kus" => Unit.Piece,
            "kg" => Unit.Kilogram,
            "g" => Unit.Gram,
            "l" => Unit.Liter,
            "ml" => Unit.Milliliter,
            "m" => Unit.Meter,
            "cm" => Unit.Centimeter,
            "mm" => Unit.Millimeter,
            "hod" or "h" => Unit.Hour,
            "min" => Unit.Minute,
            _ => null
        };
    }

    /// <summary>
    /// Returns an empty list when there is no EAN, while the PLU list below returns null when there
    /// is no code.
    /// </summary>
    private static List<string> SestavEanSeznam(Produkt produkt)
    {
        var list = new List<string>();

        if (!string.IsNullOrWhiteSpace(produkt.EAN))
            list.Add(produkt.EAN.Trim());

        return list;
    }

    private static List<string> SestavPluSeznam(Produkt produkt)
    {
        if (string.IsNullOrWhiteSpace(produkt.Kod))
            return null;

        return [produkt.Kod.Trim()];
    }


    /// <summary>
    /// Null and empty strings are returned as they are; longer strings keep their first max
    /// characters.
    /// </summary>
    private static string Zkrat(string s,
        int max)
    {
        if (string.IsNullOrEmpty(s)) return s;
        return s.Length <= max ? s : s.Substring(0, max);
    }
    #endregion
    #region Pomocne funkce pro získávání tokenu
    /// <summary>
    /// The encryption key is ensured first, using the configured API address without a trailing
    /// slash and the database name; only then is the stored token decrypted. A failed key load or
    /// an empty result throws.
    /// </summary>
    private static async Task<string> GetDecryptedRefreshTokenAsync(IntegrationConnection connection)
    {
        if (connection is null)
            throw new ArgumentNullException(nameof(connection));

        if (string.IsNullOrWhiteSpace(connection.RefreshToken))
            throw new InvalidOperationException("IntegrationConnection nema vyplneny RefreshToken.");

        string apiBaseUrl = TorravioApiUrl
            ?? throw new InvalidOperationException("API URL neni nakonfigurovano (API.TorravioApiUrl je null).");

        bool klicPripraven = await IntegrationHelper.EnsureEncryptionKey(apiBaseUrl.TrimEnd('/'), SupervisorCore.DatabaseName);

        if (!klicPripraven)
            throw new InvalidOperationException("Nepodarilo se nacist sifrovaci klic pro desifrovani refresh tokenu.");

        string decryptedRefreshToken = SecretHelper.Decrypt(connection.RefreshToken);

        if (string.IsNullOrWhiteSpace(decryptedRefreshToken))
            throw new InvalidOperationException("RefreshToken po desifrovani vysel prazdny.");

        return decryptedRefreshToken;
    }
    /// <summary>
    /// The connection with the latest IssuedAt for the service code is used; none found throws.
    /// </summary>
    private static IntegrationConnection DejDotyposConnection(DatovyProstor prostor)
    {
        return prostor.Query<IntegrationConnection>()
                .Where(x => x.ServiceCode == "dotypos")
                .OrderByDescending(x => x.IssuedAt)
                .FirstOrDefault()
            ?? throw new InvalidOperationException("Nenalezeno propojeni IntegrationConnection pro ServiceCode 'dotypos'.");
    }
    #endregion
}
