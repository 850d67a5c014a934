/*
 * Fetches SQL server credentials for a named database from TorravioAPI and caches one shared
 * lookup per database name. GetAsync finds or creates a lazy task that runs ResolveAsync once;
 * concurrent callers await the same task, and a failed lookup is evicted so the next call retries.
 * ResolveAsync builds an HTTPS client and POSTs to the startup endpoint, falling back to older GET
 * endpoints on 404. The login, password and base address come from Configure, else from
 * environment variables; Configure clears the cache.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;

using System.Threading;
using System.Threading.Tasks;

namespace Alvilia.Komunikace;

/// Jediný zdroj SQL údajů klienta. Do runtime nesmí SQL heslo ani připojovací řetězec obsahovat build.
public class TorravioDatabaseCredentialsProvider
{
    /// <summary>
    /// Shared instance, so all callers using it share one cache and one configuration.
    /// </summary>
    public static TorravioDatabaseCredentialsProvider Default { get; } = new TorravioDatabaseCredentialsProvider();

    private const string BaseUrlVariable = "TorravioDatabaseApi__BaseUrl";
    private const string UserNameVariable = "TorravioDatabaseApi__UserName";
    private const string PasswordVariable = "TorravioDatabaseApi__Password";

    /// <summary>
    /// Keys are trimmed database names compared case-insensitively, so "Sales", " sales " and
    /// "SALES" reuse one lookup.
    /// </summary>
    private readonly ConcurrentDictionary<string, Lazy<Task<TorravioDatabaseCredentials>>> cache
        = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Set only by Configure. When null or whitespace, the environment variable is used instead.
    /// </summary>
    private string configuredBaseUrl;
    private string configuredLogin;
    private string configuredPassword;

    /// Statické předání je bezpečný bootstrap desktopu i testovacích nástrojů.
    public void Configure(string baseUrl, string login, string password)
    {
        configuredBaseUrl = baseUrl;
        configuredLogin = login;
        configuredPassword = password;
        // Entries resolved with the previous login, password or address are dropped, so the next
        // GetAsync resolves with the new values.
        InvalidateAll();
    }

    /// <summary>
    /// Checks only the login and password, not the base address. A missing address still fails
    /// later in CreateBaseUri.
    /// </summary>
    public bool IsConfigured
        => !string.IsNullOrWhiteSpace(GetLogin()) && !string.IsNullOrWhiteSpace(GetPassword());

    public async Task<TorravioDatabaseCredentials> GetAsync(string database, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(database))
            throw new ArgumentException("Název databáze nebyl zadán.", nameof(database));

        string key = database.Trim();
        // ExecutionAndPublication makes concurrent first callers share a single ResolveAsync run
        // instead of each sending its own request.
        Lazy<Task<TorravioDatabaseCredentials>> entry = cache.GetOrAdd(key,
            name => new Lazy<Task<TorravioDatabaseCredentials>>(
                () => ResolveAsync(name),
                LazyThreadSafetyMode.ExecutionAndPublication));

        // Any failure, including a cancelled wait, removes the entry. Removing by key and entry
        // together leaves alone an entry another caller has already replaced.
        try
        {
            // The cancellation token ends only this caller's wait. ResolveAsync takes no token, so
            // its request keeps running until it finishes or hits the 30-second timeout.
            return await entry.Value.WaitAsync(cancellationToken).ConfigureAwait(false);
        }
        catch
        {
            // Chyba (hlavně 401 po rotaci hesla zákazníka) nesmí zůstat v cache navždy.
            ((ICollection<KeyValuePair<string, Lazy<Task<TorravioDatabaseCredentials>>>>)cache).Remove(new KeyValuePair<string, Lazy<Task<TorravioDatabaseCredentials>>>(key, entry));
            throw;
        }
    }

    public void Invalidate(string database)
    {
        if (!string.IsNullOrWhiteSpace(database))
            cache.TryRemove(database.Trim(), out _);
    }

    public void InvalidateAll() => cache.Clear();

    /// <summary>
    /// Each lookup uses a new HttpClient with a 30-second timeout, disposed when resolution ends.
    /// </summary>
    protected virtual async Task<TorravioDatabaseCredentials> ResolveAsync(string database)
    {
        string login = GetLogin();
        string password = GetPassword();
        if (string.IsNullOrWhiteSpace(login) || string.IsNullOrWhiteSpace(password))
            throw new InvalidOperationException(
                "Přihlášení k TorravioAPI není nakonfigurováno " +
                $"({UserNameVariable}, {PasswordVariable}).");

        using HttpClient client = new()
        {
            BaseAddress = CreateBaseUri(),
            Timeout = TimeSpan.FromSeconds(30)
        };

        StartupResponse startup;
        using (HttpResponseMessage response = await client.PostAsJsonAsync(
                   "api/Installer/ResolveStartup",
                   new StartupRequest(database, login, password, false)).ConfigureAwait(false))
        {
            // Only 404 switches to the legacy endpoints. Any other non-success status goes to
            // EnsureSuccess and throws.
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                // Kompatibilita s dosud publikovaným BlazorWASM. Po aktualizaci serveru stačí
                // volat výhradně nový POST endpoint; sdílený provider pak není potřeba měnit.
                startup = await ResolveLegacyAsync(client, database, login, password)
                    .ConfigureAwait(false);
            }
            else
            {
                EnsureSuccess(response, database);
                startup = await ReadStartupAsync(response).ConfigureAwait(false);
            }
        }

        // A null body ("null" JSON) or a missing SQL user or password is rejected. SqlServer is
        // passed through without a check.
        if (startup is null
            || string.IsNullOrWhiteSpace(startup.SqlUser)
            || string.IsNullOrWhiteSpace(startup.SqlPassword))
            throw new InvalidOperationException(
                $"TorravioAPI nevrátilo kompletní SQL údaje pro databázi {database}.");

        return new TorravioDatabaseCredentials(startup.SqlServer, startup.SqlUser, startup.SqlPassword);
    }

    /// <summary>
    /// Sends the credentials as escaped query parameters.
    /// </summary>
    private static async Task<StartupResponse> ResolveLegacyAsync(
        HttpClient client, string database, string login, string password)
    {
        string query = $"database={Uri.EscapeDataString(database)}" +
                       $"&login={Uri.EscapeDataString(login)}" +
                       $"&password={Uri.EscapeDataString(password)}";

        using (HttpResponseMessage response = await client.GetAsync(
                   "api/Installer/GetActualVersionWithCredentials?" + query + "&isTest=False")
                   .ConfigureAwait(false))
        {
            // A 401 from the first endpoint leads to the second endpoint, which is called without
            // isTest. Any other status is checked and read here.
            if (response.StatusCode != HttpStatusCode.Unauthorized)
            {
                EnsureSuccess(response, database);
                return await ReadStartupAsync(response).ConfigureAwait(false);
            }
        }

        using HttpResponseMessage fallback = await client.GetAsync(
            "api/Installer/GetActualVersionWithCredentialsKlubko?" + query).ConfigureAwait(false);
        EnsureSuccess(fallback, database);
        return await ReadStartupAsync(fallback).ConfigureAwait(false);
    }

    private Uri CreateBaseUri()
    {
        // Precedence is Configure value, then environment variable, then API.TorravioApiUrl;
        // whitespace-only values count as missing.
        string value = configuredBaseUrl;
        if (string.IsNullOrWhiteSpace(value))
            value = Environment.GetEnvironmentVariable(BaseUrlVariable);
        if (string.IsNullOrWhiteSpace(value))
            value = API.TorravioApiUrl;
        if (string.IsNullOrWhiteSpace(value))
            throw new InvalidOperationException("Adresa TorravioAPI není nakonfigurovaná.");

        if (!Uri.TryCreate(value.TrimEnd('/') + "/", UriKind.Absolute, out Uri uri))
            throw new InvalidOperationException($"Adresa TorravioAPI '{value}' není platná.");
        if (uri.Scheme != Uri.UriSchemeHttps && !uri.IsLoopback)
            throw new InvalidOperationException(
                $"Adresa TorravioAPI '{value}' musí být HTTPS; přihlašovací údaje se nesmí posílat nešifrovaně.");

        return uri;
    }

    /// <summary>
    /// A whitespace-only configured login counts as missing and falls through to the environment
    /// variable.
    /// </summary>
    private string GetLogin()
        => !string.IsNullOrWhiteSpace(configuredLogin)
            ? configuredLogin
            : Environment.GetEnvironmentVariable(UserNameVariable);

    private string GetPassword()
        => !string.IsNullOrWhiteSpace(configuredPassword)
            ? configuredPassword
            : Environment.GetEnvironmentVariable(PasswordVariable);

    /// <summary>
    /// Web defaults match property names case-insensitively, so a "sqlUser" field fills SqlUser.
    /// </summary>
    private static Task<StartupResponse> ReadStartupAsync(HttpResponseMessage response)
        => response.Content.ReadFromJsonAsync<StartupResponse>(new JsonSerializerOptions(JsonSerializerDefaults.Web));

    /// <summary>
    /// A 401 gets its own login-failure message. Other error statuses report their numeric code,
    /// for example "HTTP chybu 500".
    /// </summary>
    private static void EnsureSuccess(HttpResponseMessage response, string database)
    {
        if (response.IsSuccessStatusCode)
            return;

        throw new InvalidOperationException(response.StatusCode == HttpStatusCode.Unauthorized
            ? $"Přihlášení k TorravioAPI pro databázi {database} selhalo."
            : $"TorravioAPI vrátilo pro databázi {database} HTTP chybu {(int)response.StatusCode}.");
    }

    /// <summary>
    /// With the Web serializer defaults, these properties are sent as camelCase JSON, for example
    /// "isTest": false.
    /// </summary>
    private sealed record StartupRequest(string Database, string Login, string Password, bool IsTest);
    private sealed record StartupResponse(string SqlServer, string SqlUser, string SqlPassword);
}
