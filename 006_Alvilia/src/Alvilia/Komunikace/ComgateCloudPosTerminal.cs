/*
 * Drives a card terminal through a remote JSON REST API that uses HTTP Basic authentication:
 * sales, reversals, refunds, end-of-day closing, and state queries. Sales and refunds first create
 * a transaction by POST and remember its id. They then poll its state at a fixed interval until it
 * reads PAID, or throw if it is CANCELLED or unknown. Every request passes through OdesliAsync,
 * and every parsed reply passes through ZkontrolujKod before it is used. The last operation is
 * stored per instance and also in a static map keyed by login, so OpakovatPosledni can re-query it
 * from another instance that uses the same login.
 */
using System;
using System.Net.Http;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;

namespace Alvilia.Komunikace;

/// <summary>
/// Komunikační vrstva s terminálem Comgate CloudPOS s využitím REST API v2.0.
/// </summary>
public sealed class ComgateCloudPosTerminal : IPlatebniTerminal, IDisposable
{
    /// <summary>
    /// Default base address for the API, applied when the supplied HttpClient has none.
    /// </summary>
    private static readonly Uri VychoziAdresaApi = new("https://payments.comgate.cz/");
    /// <summary>
    /// Web defaults give camelCase names on output and case-insensitive matching on input; null
    /// properties such as an empty RefId are left out of request bodies.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web)
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };

    private readonly HttpClient _httpClient;
    /// <summary>
    /// True only when this instance created the HttpClient itself, so Dispose releases only a
    /// client it owns.
    /// </summary>
    private readonly bool _vlastniHttpClient;
    private readonly AuthenticationHeaderValue _authorization;
    private readonly string _login;
    private readonly string _mena;
    /// <summary>
    /// Pause between state polls; the public constructor uses one second, and zero is allowed.
    /// </summary>
    private readonly TimeSpan _intervalKontroly;
    /// <summary>
    /// Shared by every instance in the process, so the last transaction for a login survives after
    /// the instance that started it is gone.
    /// </summary>
    private static readonly ConcurrentDictionary<string, ReferenceOperace> PosledniOperacePodleLoginu = new();

    /// <summary>
    /// Last operation started or reversed by this instance; Abort reads only this field, while
    /// OpakovatPosledni falls back to the static map.
    /// </summary>
    private ReferenceOperace? _aktualniOperace;
    private bool _disposed;

    private enum TypOperace
    {
        Platba,
        Vraceni
    }

    /// <summary>
    /// Pairs a transaction id with its kind, so a later re-query knows whether to use the payment
    /// or the refund endpoint.
    /// </summary>
    private sealed class ReferenceOperace
    {
        public ReferenceOperace(string transId, TypOperace typ)
        {
            TransId = transId;
            Typ = typ;
        }

        public string TransId { get; }
        public TypOperace Typ { get; }
    }

    /// <summary>
    /// Vytvoří novou instanci komunikační vrstvy CloudPOS.
    /// </summary>
    /// <param name="login">Přihlašovací údaj ke konkrétnímu terminálu CloudPOS.</param>
    /// <param name="secret">Bezpečnostní klíč ke konkrétnímu terminálu CloudPOS.</param>
    /// <param name="mena">Měna transakcí. Podporované jsou hodnoty CZK a EUR, výchozí je CZK.</param>
public ComgateCloudPosTerminal(string login, string secret, string? mena = null)
        : this(login, secret, mena, VytvorHttpClient(), true, TimeSpan.FromSeconds(1))
    {
    }

    /// <summary>
    /// Lets a caller inject the HttpClient and the poll interval. Arguments are validated before
    /// any field is set, so a failed call leaves no partly built instance.
    /// </summary>
    internal ComgateCloudPosTerminal(
        string login,
        string secret,
        string? mena,
        HttpClient httpClient,
        bool vlastniHttpClient,
        TimeSpan intervalKontroly)
    {
        if (string.IsNullOrWhiteSpace(login))
        {
            throw new ArgumentException("Pro terminál CloudPOS není nastaven login.", nameof(login));
        }

        if (string.IsNullOrWhiteSpace(secret))
        {
            throw new ArgumentException("Pro terminál CloudPOS není nastaven secret.", nameof(secret));
        }

        if (httpClient == null)
        {
            throw new ArgumentNullException(nameof(httpClient));
        }

        // A negative interval is rejected because it would make Task.Delay throw while polling.
        if (intervalKontroly < TimeSpan.Zero)
        {
            throw new ArgumentOutOfRangeException(nameof(intervalKontroly));
        }

        // A null or blank currency becomes CZK, and other values are trimmed and upper-cased, so "
        // eur " becomes "EUR".
        var normalizovanaMena = string.IsNullOrWhiteSpace(mena)
            ? "CZK"
            : mena.Trim().ToUpperInvariant();

        if (normalizovanaMena != "CZK" && normalizovanaMena != "EUR")
        {
            throw new ArgumentException("CloudPOS podporuje pouze měny CZK a EUR.", nameof(mena));
        }

        // The login is trimmed before it is used in the credentials and as the key of the shared
        // map.
        _login = login.Trim();
        _mena = normalizovanaMena;
        _httpClient = httpClient;
        _vlastniHttpClient = vlastniHttpClient;
        _intervalKontroly = intervalKontroly;
        // Standard Basic scheme: the Base64 of "login:secret" in UTF-8, built once and reused for
        // every request.
        _authorization = new AuthenticationHeaderValue(
            "Basic",
            Convert.ToBase64String(Encoding.UTF8.GetBytes(_login + ":" + secret)));

        // An injected client that already has a base address keeps it; otherwise the relative
        // paths in OdesliAsync are resolved against the default address.
        if (_httpClient.BaseAddress == null)
        {
            _httpClient.BaseAddress = VychoziAdresaApi;
        }
    }

    public bool PodporujeVraceniPenez => true;

    /// <summary>
    /// Creates the payment and records it before polling, so a cancelled or failed wait still
    /// leaves the id available to OpakovatPosledni and Abort. The variable symbol is sent as RefId
    /// when it is not blank. ecrIdentifier is not used.
    /// </summary>
    public async Task<PlatebniOdpoved> Prodej(decimal castka, string variabilniSymbol, string? ecrIdentifier, CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();

        var zalozeni = await OdesliAsync<ZalozeniTransakceOdpoved>(
            HttpMethod.Post,
            "v2.0/terminalPayment.json",
            new ZalozeniTransakcePozadavek
            {
                Price = NaNejmensiJednotky(castka),
                Curr = _mena,
                RefId = string.IsNullOrWhiteSpace(variabilniSymbol) ? null : variabilniSymbol.Trim()
            },
            cancellationToken);

        ZkontrolujKod(zalozeni);
        ZkontrolujIdTransakce(zalozeni.TransId);
        ZapamatujOperaci(zalozeni.TransId!, TypOperace.Platba);

        // Returns only when the state is PAID; cancellation, an unknown state, or a cancelled
        // token ends in an exception instead.
        var stav = await CekejNaVysledekPlatbyAsync(zalozeni.TransId!, cancellationToken);

        return MapujPlatbu(stav);
    }

    /// <summary>
    /// Reverses a paid transaction by its id: it sends DELETE, then polls until the reply has
    /// Reversed set. A CANCELLED state throws, and any other state keeps polling.
    /// </summary>
    public async Task<PlatebniOdpoved> Storno(decimal castka, string? ecrIdentifier, string referenceStorna, CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();
        ZkontrolujIdTransakce(referenceStorna);
        // Records the reversed id as a payment, because its state is read from the payment
        // endpoint.
        ZapamatujOperaci(referenceStorna, TypOperace.Platba);

        var odpoved = await OdesliAsync<ApiOdpoved>(
            HttpMethod.Delete,
            "v2.0/terminalPayment/transId/" + Uri.EscapeDataString(referenceStorna) + ".json",
            null,
            cancellationToken);

        ZkontrolujKod(odpoved);

        while (true)
        {
            var stav = await NactiStavPlatbyAsync(referenceStorna, cancellationToken);

            if (stav.Reversed)
            {
                return MapujPlatbu(stav);
            }

            if (JeStav(stav.Status, "CANCELLED"))
            {
                throw VytvorZrusenouOperaci(stav);
            }

            await Task.Delay(_intervalKontroly, cancellationToken);
        }
    }

    /// <summary>
    /// Same create, remember and poll sequence as Prodej, but against the refund endpoint and
    /// without a RefId.
    /// </summary>
    public async Task<PlatebniOdpoved> Vraceni(decimal castka, string? ecrIdentifier, CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();

        var zalozeni = await OdesliAsync<ZalozeniTransakceOdpoved>(
            HttpMethod.Post,
            "v2.0/terminalRefund.json",
            new ZalozeniTransakcePozadavek
            {
                Price = NaNejmensiJednotky(castka),
                Curr = _mena
            },
            cancellationToken);

        ZkontrolujKod(zalozeni);
        ZkontrolujIdTransakce(zalozeni.TransId);
        ZapamatujOperaci(zalozeni.TransId!, TypOperace.Vraceni);

        var stav = await CekejNaVysledekVraceniAsync(zalozeni.TransId!, cancellationToken);

        return MapujVraceni(stav);
    }

    /// <summary>
    /// An empty anonymous object is serialized as "{}", so the closing POST still carries a JSON
    /// body.
    /// </summary>
    public async Task<PlatebniOdpoved> Uzaverka(string? ecrIdentifier, CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();

        var odpoved = await OdesliAsync<UzaverkaOdpoved>(
            HttpMethod.Post,
            "v2.0/terminalClosing.json",
            new { },
            cancellationToken);

        ZkontrolujKod(odpoved);

        // When the reply has a batch number, it is appended to the message, e.g. "OK (uzávěrka
        // 42)".
        return new PlatebniOdpoved
        {
            StavKod = odpoved.Code.ToString(),
            StavPopis = odpoved.BatchNumber is null
                ? odpoved.Message
                : $"{odpoved.Message} (uzávěrka {odpoved.BatchNumber.Value})"
        };
    }

    /// <summary>
    /// Only reads the current state and sends no new transaction; it throws when neither this
    /// instance nor the shared map knows an operation for this login.
    /// </summary>
    public async Task<PlatebniOdpoved> OpakovatPosledni(string? ecrIdentifier, CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();

        var operace = _aktualniOperace;

        if (operace == null)
        {
            PosledniOperacePodleLoginu.TryGetValue(_login, out operace);
        }

        if (operace == null)
        {
            throw new InvalidOperationException("Pro tento terminál CloudPOS není v aplikaci známá žádná poslední transakce.");
        }

        // The stored kind selects the endpoint, because payments and refunds are queried under
        // different paths.
        return operace.Typ == TypOperace.Platba
            ? MapujPlatbu(await NactiStavPlatbyAsync(operace.TransId, cancellationToken))
            : MapujVraceni(await NactiStavVraceniAsync(operace.TransId, cancellationToken));
    }

    /// <summary>
    /// Returns the state only when the transaction is already CANCELLED. In every other case it
    /// still makes one state query and then throws NotSupportedException.
    /// </summary>
    public async Task<PlatebniOdpoved> Abort(string? ecrIdentifier, CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();

        // Only this instance's own operation is considered; the shared map is not consulted here.
        var operace = _aktualniOperace
            ?? throw new InvalidOperationException("Není k dispozici transakce CloudPOS, kterou by bylo možné přerušit.");

        var aktualniStav = operace.Typ == TypOperace.Platba
            ? MapujPlatbu(await NactiStavPlatbyAsync(operace.TransId, cancellationToken))
            : MapujVraceni(await NactiStavVraceniAsync(operace.TransId, cancellationToken));

        if (JeStav(aktualniStav.StavKod, "CANCELLED"))
        {
            return aktualniStav;
        }

        throw new NotSupportedException(
            "CloudPOS neumožňuje přes REST API přerušit rozpracovanou transakci. " +
            "Zrušte ji přímo na terminálu a potom zkontrolujte její stav.");
    }

    /// <summary>
    /// A second call returns at once; calls to public methods after disposal throw
    /// ObjectDisposedException.
    /// </summary>
    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }

        if (_vlastniHttpClient)
        {
            _httpClient.Dispose();
        }

        _disposed = true;
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The timeout is infinite, so a request ends only when it completes or when the caller's token
    /// is cancelled.
    /// </summary>
    private static HttpClient VytvorHttpClient()
    {
        return new HttpClient
        {
            BaseAddress = VychoziAdresaApi,
            Timeout = Timeout.InfiniteTimeSpan
        };
    }

    /// <summary>
    /// Poll loop: PAID returns the state, CANCELLED throws code -1, PENDING waits one interval, and
    /// any other value throws code 1500. A cancelled token ends the wait with a cancellation
    /// exception.
    /// </summary>
    private async Task<StavTransakceOdpoved> CekejNaVysledekPlatbyAsync(string transId, CancellationToken cancellationToken)
    {
        while (true)
        {
            var stav = await NactiStavPlatbyAsync(transId, cancellationToken);

            if (JeStav(stav.Status, "PAID"))
            {
                return stav;
            }

            if (JeStav(stav.Status, "CANCELLED"))
            {
                throw VytvorZrusenouOperaci(stav);
            }

            if (!JeStav(stav.Status, "PENDING"))
            {
                throw new ComgateCloudPosException(1500, $"CloudPOS vrátil neznámý stav platby '{stav.Status}'.");
            }

            await Task.Delay(_intervalKontroly, cancellationToken);
        }
    }

    /// <summary>
    /// Same state machine as CekejNaVysledekPlatbyAsync, applied to the refund endpoint.
    /// </summary>
    private async Task<StavTransakceOdpoved> CekejNaVysledekVraceniAsync(string transId, CancellationToken cancellationToken)
    {
        while (true)
        {
            var stav = await NactiStavVraceniAsync(transId, cancellationToken);

            if (JeStav(stav.Status, "PAID"))
            {
                return stav;
            }

            if (JeStav(stav.Status, "CANCELLED"))
            {
                throw VytvorZrusenouOperaci(stav);
            }

            if (!JeStav(stav.Status, "PENDING"))
            {
                throw new ComgateCloudPosException(1500, $"CloudPOS vrátil neznámý stav vrácení '{stav.Status}'.");
            }

            await Task.Delay(_intervalKontroly, cancellationToken);
        }
    }

    /// <summary>
    /// The id is escaped because it becomes part of the URL path.
    /// </summary>
    private async Task<StavTransakceOdpoved> NactiStavPlatbyAsync(string transId, CancellationToken cancellationToken)
    {
        var odpoved = await OdesliAsync<StavTransakceOdpoved>(
            HttpMethod.Get,
            "v2.0/terminalPayment/transId/" + Uri.EscapeDataString(transId) + ".json",
            null,
            cancellationToken);

        ZkontrolujKod(odpoved);

        return odpoved;
    }

    private async Task<StavTransakceOdpoved> NactiStavVraceniAsync(string transId, CancellationToken cancellationToken)
    {
        var odpoved = await OdesliAsync<StavTransakceOdpoved>(
            HttpMethod.Get,
            "v2.0/terminalRefund/transId/" + Uri.EscapeDataString(transId) + ".json",
            null,
            cancellationToken);

        ZkontrolujKod(odpoved);

        return odpoved;
    }

    /// <summary>
    /// The path is relative and is resolved against the client's base address. Every caller uses a
    /// type derived from ApiOdpoved for T, which the error branch relies on when it casts.
    /// </summary>
    private async Task<T> OdesliAsync<T>(HttpMethod metoda, string cesta, object? telo, CancellationToken cancellationToken)
    {
        using var pozadavek = new HttpRequestMessage(metoda, cesta);
        pozadavek.Headers.Authorization = _authorization;

        if (telo != null)
        {
            pozadavek.Content = new StringContent(
                JsonSerializer.Serialize(telo, JsonOptions),
                Encoding.UTF8,
                "application/json");
        }

        // The body is read whatever the status, so an error reply can supply its own code and
        // message.
        using var httpOdpoved = await _httpClient.SendAsync(pozadavek, cancellationToken);
        var obsah = await httpOdpoved.Content.ReadAsStringAsync(cancellationToken);

        T? odpoved;

        // Parsing runs before the status check. A body that is not valid JSON, including an empty
        // one, throws with the HTTP status as its code.
        try
        {
            odpoved = JsonSerializer.Deserialize<T>(obsah, JsonOptions);
        }
        catch (JsonException)
        {
            throw new ComgateCloudPosException((int)httpOdpoved.StatusCode, $"CloudPOS vrátil neplatnou JSON odpověď (HTTP {(int)httpOdpoved.StatusCode}).", httpOdpoved.StatusCode);
        }

        // For a non-success status, the API's code and message are preferred when present;
        // otherwise the HTTP status and its reason phrase are used.
        if (!httpOdpoved.IsSuccessStatusCode)
        {
            var apiOdpoved = odpoved as ApiOdpoved;
            throw new ComgateCloudPosException(
                apiOdpoved?.Code ?? (int)httpOdpoved.StatusCode,
                string.IsNullOrWhiteSpace(apiOdpoved?.Message)
                    ? $"CloudPOS vrátil HTTP {(int)httpOdpoved.StatusCode} ({httpOdpoved.ReasonPhrase})."
                    : apiOdpoved!.Message!,
                httpOdpoved.StatusCode);
        }

        // A literal JSON null parses to null and is reported as an empty reply.
        if (odpoved == null)
        {
            throw new ComgateCloudPosException(1500, "CloudPOS vrátil prázdnou odpověď.");
        }

        return odpoved;
    }

    /// <summary>
    /// Writes both the per-instance field and the shared entry for this login, replacing any
    /// earlier entry.
    /// </summary>
    private void ZapamatujOperaci(string transId, TypOperace typ)
    {
        var operace = new ReferenceOperace(transId, typ);
        _aktualniOperace = operace;
        PosledniOperacePodleLoginu[_login] = operace;
    }

    /// <summary>
    /// Price arrives in hundredths, so 1235 becomes 12.35. A reversal reference is given only for a
    /// PAID payment, and refunds never get one.
    /// </summary>
    private static PlatebniOdpoved MapujPlatbu(StavTransakceOdpoved stav)
    {
        return new PlatebniOdpoved
        {
            Castka = stav.Price is null ? null : stav.Price.Value / 100m,
            CisloKarty = stav.CardNumber,
            IdTransakce = stav.TransId,
            ReferenceProStorno = JeStav(stav.Status, "PAID") ? stav.TransId : null,
            StavKod = stav.Status,
            StavPopis = DejPopisStavu(stav)
        };
    }

    private static PlatebniOdpoved MapujVraceni(StavTransakceOdpoved stav)
    {
        return new PlatebniOdpoved
        {
            Castka = stav.Price is null ? null : stav.Price.Value / 100m,
            CisloKarty = stav.CardNumber,
            IdTransakce = stav.TransId,
            StavKod = stav.Status,
            StavPopis = DejPopisStavu(stav)
        };
    }

    /// <summary>
    /// A non-blank error reason takes priority. The switch matches status text exactly, unlike
    /// JeStav, so a status in other casing falls back to the API message.
    /// </summary>
    private static string DejPopisStavu(StavTransakceOdpoved stav)
    {
        if (!string.IsNullOrWhiteSpace(stav.PaymentErrorReason))
        {
            return stav.PaymentErrorReason;
        }

        return stav.Status switch
        {
            "PENDING" => "Transakce čeká na dokončení na terminálu.",
            "PAID" => stav.Reversed ? "Transakce byla úspěšně stornována." : "Transakce byla úspěšně provedena.",
            "CANCELLED" => "Transakce byla zrušena nebo zamítnuta.",
            _ => stav.Message
        };
    }

    /// <summary>
    /// Code -1 marks a transaction that was cancelled or declined, as opposed to errors that carry
    /// an API or HTTP code.
    /// </summary>
    private static ComgateCloudPosException VytvorZrusenouOperaci(StavTransakceOdpoved stav)
    {
        return new ComgateCloudPosException(
            -1,
            string.IsNullOrWhiteSpace(stav.PaymentErrorReason)
                ? "Transakce CloudPOS byla zrušena nebo zamítnuta."
                : stav.PaymentErrorReason!);
    }

    /// <summary>
    /// Zero and negative amounts throw. Otherwise the amount is rounded half away from zero in
    /// hundredths: 12.345 becomes 1234.5, which rounds to 1235.
    /// </summary>
    private static int NaNejmensiJednotky(decimal castka)
    {
        if (castka <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(castka), "Částka musí být větší než nula.");
        }

        return (int)decimal.Round(castka * 100m, 0, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Code 0 means success. A reply that has no code field also parses as 0 and therefore passes.
    /// </summary>
    private static void ZkontrolujKod(ApiOdpoved odpoved)
    {
        if (odpoved.Code != 0)
        {
            throw new ComgateCloudPosException(
                odpoved.Code,
                string.IsNullOrWhiteSpace(odpoved.Message) ? $"CloudPOS vrátil chybu {odpoved.Code}." : odpoved.Message!);
        }
    }

    private static void ZkontrolujIdTransakce(string? transId)
    {
        if (string.IsNullOrWhiteSpace(transId))
        {
            throw new ComgateCloudPosException(1500, "CloudPOS nevrátil identifikátor transakce.");
        }
    }

    /// <summary>
    /// Case-insensitive comparison, so "paid" and "PAID" both match; a null status never matches.
    /// </summary>
    private static bool JeStav(string? skutecny, string ocekavany)
    {
        return string.Equals(skutecny, ocekavany, StringComparison.OrdinalIgnoreCase);
    }

    private void ThrowIfDisposed()
    {
        if (_disposed) throw new ObjectDisposedException(GetType().FullName);
    }

    /// <summary>
    /// Base type for every reply: the code and message that ZkontrolujKod and the HTTP error path
    /// read.
    /// </summary>
    private class ApiOdpoved
    {
        public int Code { get; set; }
        public string? Message { get; set; }
    }

    private sealed class ZalozeniTransakcePozadavek
    {
        public int Price { get; set; }
        public string? Curr { get; set; }
        public string? RefId { get; set; }
    }

    private sealed class ZalozeniTransakceOdpoved : ApiOdpoved
    {
        public string? TransId { get; set; }
    }

    /// <summary>
    /// State of a payment or refund; Price is in hundredths of the currency unit.
    /// </summary>
    private sealed class StavTransakceOdpoved : ApiOdpoved
    {
        public int? Price { get; set; }
        public string? TransId { get; set; }
        public string? Status { get; set; }
        public string? CardNumber { get; set; }
        public string? PaymentErrorReason { get; set; }
        /// <summary>
        /// Set once a paid payment has been reversed; Storno polls until it is true.
        /// </summary>
        public bool Reversed { get; set; }
    }

    private sealed class UzaverkaOdpoved : ApiOdpoved
    {
        public int? BatchNumber { get; set; }
    }
}
