using System.Collections.Generic;
using System.Linq;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DaktelaApi;

/// <summary>
/// Client pro komunikaci s Daktela CTI API v6
/// </summary>
public class DaktelaApiClient : IDisposable
{
    /// <summary>
    /// This client is created and owned here and disposed in Dispose. It is never shared.
    /// </summary>
    private readonly HttpClient                 _httpClient;
    private readonly string                     _instanceUrl;
    private readonly JsonSerializerOptions      _jsonOptions;
    /// <summary>
    /// The token is read each time a URL is built, so setting AccessToken or calling LoginAsync
    /// affects every later request.
    /// </summary>
    private          string?                    _accessToken;
    private          bool                       _useCookieAuth;
    /// <summary>
    /// Per-request time limit, applied in SendRequestAsync through a linked cancellation source.
    /// AppPullDataAsync raises it temporarily.
    /// </summary>
    private          TimeSpan                   _requestTimeout = TimeSpan.FromSeconds(30);

    /// <summary>
    /// Access token pro autentizaci (může být předán manuálně nebo získán pomocí LoginAsync)
    /// </summary>
    public string? AccessToken
    {
        get => _accessToken;
        set => _accessToken = value;
    }

    /// <summary>
    /// URL instance Daktela
    /// </summary>
    public string InstanceUrl => _instanceUrl;

    /// <summary>
    /// Vytvoří novou instanci klienta
    /// </summary>
    /// <param name="instanceUrl">URL instance Daktela (např. https://your-instance.daktela.com)</param>
    /// <param name="accessToken">Volitelný access token pro autentizaci</param>
    /// <param name="useCookieAuth">Použít cookie autentizaci místo access tokenu</param>
    public DaktelaApiClient(string instanceUrl, string? accessToken = null, bool useCookieAuth = false)
    {
        if (string.IsNullOrWhiteSpace(instanceUrl))
            throw new ArgumentException("Instance URL nemůže být prázdná", nameof(instanceUrl));

        // The trailing slash is trimmed so that BaseAddress combined with "/api/v6/..." paths does
        // not form a double slash.
        _instanceUrl = instanceUrl.TrimEnd('/');
        _accessToken = accessToken;
        _useCookieAuth = useCookieAuth;

        var handler = new HttpClientHandler();
        
        // A cookie container exists only in cookie mode. In that mode BuildUrl never adds the
        // token to the query string.
        if (useCookieAuth)
        {
            handler.UseCookies = true;
            handler.CookieContainer = new CookieContainer();
        }

        // The HttpClient timeout is infinite because SendRequestAsync enforces _requestTimeout
        // itself, and a fixed client timeout would cut off long polls.
        _httpClient = new HttpClient(handler)
        {
            BaseAddress = new Uri(_instanceUrl),
            Timeout = System.Threading.Timeout.InfiniteTimeSpan
        };

        // Writes camelCase names, reads names case-insensitively, omits null properties, and
        // formats DateTime as "yyyy-MM-dd HH:mm:ss".
        _jsonOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive  = true,
            DefaultIgnoreCondition       = JsonIgnoreCondition.WhenWritingNull,
            PropertyNamingPolicy         = JsonNamingPolicy.CamelCase,
            Converters                   = {new DateTimeFormatConverter("yyyy-MM-dd HH:mm:ss")}
        };
    }

    /// <summary>
    /// Přihlášení uživatele pomocí username/password
    /// </summary>
    /// <param name="username">Uživatelské jméno</param>
    /// <param name="password">Heslo</param>
    /// <param name="onlyToken">Vrátit pouze token (výchozí true)</param>
    /// <param name="cancellationToken">Token pro zrušení operace</param>
    /// <returns>Access token</returns>
    public async Task<string?> LoginAsync(string username, string password, bool onlyToken = true, CancellationToken cancellationToken = default)
    {
        var payload  = new { username = username, password = password, onlyToken = onlyToken };
        // requireAuth is false because no token exists yet.
        var response = await PostAsync<string>("login.json", payload, requireAuth: false, cancellationToken: cancellationToken);
        
        // Any non-null result, including an empty string, is stored as the token.
        if (response?.Result != null)
        {
            _accessToken = response.Result;
            return _accessToken;
        }
        
        // Reached when the server returns no result, for example a null result field.
        throw new DaktelaApiException("Přihlášení selhalo - nebyl vrácen access token");
    }

    /// <summary>
    /// Získání informací o aktuálně přihlášeném uživateli
    /// </summary>
    /// <param name="cancellationToken">Token pro zrušení operace</param>
    /// <returns>Informace o uživateli</returns>
    public async Task<DaktelaResponse<T>?> WhoAmIAsync<T>(CancellationToken cancellationToken = default)
    {
        return await GetAsync<T>("whoim.json", cancellationToken: cancellationToken);
    }

    /// <summary>
    /// Generická metoda pro GET requesty
    /// </summary>
    public async Task<DaktelaResponse<T>?> GetAsync<T>(string endpoint, DaktelaQueryParameters? queryParams = null, bool requireAuth = true, CancellationToken cancellationToken = default)
    {
        // GET requests carry no body. Only the URL holds the parameters.
        var url     = BuildUrl(endpoint, queryParams, requireAuth);
        var request = new HttpRequestMessage(HttpMethod.Get, url);
        
        return await SendRequestAsync<T>(request, cancellationToken);
    }

    /// <summary>
    /// Generická metoda pro POST requesty
    /// </summary>
    public async Task<DaktelaResponse<T>?> PostAsync<T>(string endpoint, object? payload = null, DaktelaQueryParameters? queryParams = null, bool requireAuth = true, CancellationToken cancellationToken = default)
    {
        var url     = BuildUrl(endpoint, queryParams, requireAuth);
        var request = new HttpRequestMessage(HttpMethod.Post, url);
        
        // With a null payload the request is sent without any body.
        if (payload != null)
        {
            var json    = JsonSerializer.Serialize(payload, _jsonOptions);
            request.Content = new StringContent(json, Encoding.UTF8, "application/json");
        }
        
        return await SendRequestAsync<T>(request, cancellationToken);
    }

    /// <summary>
    /// Generická metoda pro PUT requesty
    /// </summary>
    public async Task<DaktelaResponse<T>?> PutAsync<T>(string endpoint, object? payload = null, DaktelaQueryParameters? queryParams = null, bool requireAuth = true, CancellationToken cancellationToken = default)
    {
        var url     = BuildUrl(endpoint, queryParams, requireAuth);
        var request = new HttpRequestMessage(HttpMethod.Put, url);
        
        if (payload != null)
        {
            var json    = JsonSerializer.Serialize(payload, _jsonOptions);
            request.Content = new StringContent(json, Encoding.UTF8, "application/json");
        }
        
        return await SendRequestAsync<T>(request, cancellationToken);
    }

    /// <summary>
    /// Generická metoda pro DELETE requesty
    /// </summary>
    public async Task<DaktelaResponse<T>?> DeleteAsync<T>(string endpoint, DaktelaQueryParameters? queryParams = null, bool requireAuth = true, CancellationToken cancellationToken = default)
    {
        var url     = BuildUrl(endpoint, queryParams, requireAuth);
        var request = new HttpRequestMessage(HttpMethod.Delete, url);
        
        return await SendRequestAsync<T>(request, cancellationToken);
    }

    /// <summary>
    /// Long polling endpoint pro real-time aktualizace UI
    /// </summary>
    /// <param name="hash">Hash z předchozí odpovědi</param>
    /// <param name="timeoutSeconds">Timeout v sekundách (10-120, výchozí 30)</param>
    /// <param name="cancellationToken">Token pro zrušení operace</param>
    /// <returns>Odpověď s poli 'data' a 'hash'</returns>
    public async Task<DaktelaResponse<T>?> AppPullDataAsync<T>(string? hash = null, int timeoutSeconds = 30, CancellationToken cancellationToken = default)
    {
        // The previous limit is restored in finally, so later requests go back to it even if the
        // poll throws.
        var previousTimeout = _requestTimeout;
        
        try
        {
            // Nastavit timeout na hodnotu + 5 sekund buffer
            _requestTimeout = TimeSpan.FromSeconds(timeoutSeconds + 5);

            var payload = new { hash = hash };
            
            // For example, timeoutSeconds 30 gives a 35 second limit, leaving the server time to
            // answer before the client gives up. The hash from the previous response is sent back;
            // it is null on the first call.
            return await PostAsync<T>("appPullData.json", payload, requireAuth: true, cancellationToken: cancellationToken);
        }
        finally
        {
            _requestTimeout = previousTimeout;
        }
    }

    /// <summary>
    /// Sestaví URL s query parametry
    /// </summary>
    private string BuildUrl(string endpoint, DaktelaQueryParameters? queryParams, bool requireAuth)
    {
        // Normalizace endpointu na API v6
        endpoint = endpoint.TrimStart('/');
        
        // Paths already starting with "api/v6" or "internal" are kept as is. For example,
        // "users.json" becomes "/api/v6/users.json".
        if (!endpoint.StartsWith("api/v6") && !endpoint.StartsWith("internal"))
        {
            endpoint = "api/v6/" + endpoint;
        }

        var url        = "/" + endpoint;
        var queryParts = new List<string>();

        // Přidání access tokenu pokud není cookie auth
        if (requireAuth && !_useCookieAuth && !string.IsNullOrWhiteSpace(_accessToken))
        {
            // Added only when auth is required, cookie mode is off and a token is set. A blank
            // token is silently left out.
            queryParts.Add($"accessToken={Uri.EscapeDataString(_accessToken)}");
        }

        // Přidání query parametrů
        if (queryParams != null)
        {
            // Caller parameters follow the token, keeping the order from Build.
            queryParts.AddRange(queryParams.Build());
        }

        if (queryParts.Count > 0)
        {
            url += "?" + string.Join("&", queryParts);
        }

        return url;
    }

    /// <summary>
    /// Odešle HTTP request a deserializuje odpověď
    /// </summary>
    private async Task<DaktelaResponse<T>?> SendRequestAsync<T>(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // Linking means either the caller's token or the time limit stops the request. Both
        // surface as TaskCanceledException.
        using var timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        timeoutSource.CancelAfter(_requestTimeout);

        try
        {
            var response    = await _httpClient.SendAsync(request, timeoutSource.Token);
            var content     = await response.Content.ReadAsStringAsync(timeoutSource.Token);

            // Kontrola HTTP status kódu
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new DaktelaUnauthorizedException("Neautorizovaný přístup - zkontrolujte access token");
            }

            // 401 and 404 get their own exception types before the generic status check.
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                throw new DaktelaNotFoundException($"Endpoint nebyl nalezen: {request.RequestUri}");
            }

            if (!response.IsSuccessStatusCode)
            {
                // The error body may not be JSON. Parse failures are ignored and the HTTP status
                // is used instead.
                DaktelaErrorResponse? errorResponse = null;
                
                try
                {
                    errorResponse = JsonSerializer.Deserialize<DaktelaErrorResponse>(content, _jsonOptions);
                }
                catch
                {
                    // Ignorováno - použije se HTTP status
                }

                // Form errors become one "field: message" line each. Otherwise the message reads,
                // for example, "HTTP 500: Internal Server Error".
                var errorMessage = errorResponse?.Error?.Form != null 
                    ? string.Join(Environment.NewLine, errorResponse.Error.Form.Select( kv => $"{kv.Key}: {kv.Value}")) 
                    : $"HTTP {(int)response.StatusCode}: {response.ReasonPhrase}";

                throw new DaktelaApiException(errorMessage, (int)response.StatusCode);
            }

            // Deserializace úspěšné odpovědi
            var result = JsonSerializer.Deserialize<DaktelaResponse<T>>(content, _jsonOptions);
            
            // A body of literal "null" deserializes to null and is reported as a failure.
            if (result == null)
            {
                throw new DaktelaApiException("Nepodařilo se deserializovat odpověď z API");
            }

            return result;
        }
        catch (DaktelaException)
        {
            // Exceptions raised above are rethrown unchanged, so the generic handler below does
            // not wrap them again.
            throw;
        }
        catch (TaskCanceledException ex)
        {
            // This also catches cancellation by the caller's own token, which is reported the same
            // way as a timeout.
            throw new DaktelaApiException("Požadavek vypršel (timeout)", ex);
        }
        catch (Exception ex)
        {
            // Any other failure, including network or JSON errors, is wrapped with the original as
            // the inner exception.
            throw new DaktelaApiException($"Chyba při komunikaci s API: {ex.Message}", ex);
        }
    }

    /// <summary>
    /// Uvolní zdroje
    /// </summary>
    public void Dispose()
    {
        _httpClient?.Dispose();
    }
}
