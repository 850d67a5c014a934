/*
 * Runs the start of an OAuth authorization-code login and fetches the API token and encryption key
 * that the client needs. StartOAuth checks the provider and records a pending request under a
 * random state value. It opens the authorization URL through the caller's callback, then polls
 * that record until it is marked processed. EnsureEncryptionKey depends on EnsureApiTokenAsync for
 * the bearer token, then loads the downloaded key into SecretHelper. It remembers the database the
 * key belongs to so repeat calls can skip the download. ClearEncryptionKeyCache resets that
 * pairing.
 */
using Torravio.Framework;
using Alvilia;
using Alvilia.Aplikace.Core;
using Alvilia.Komunikace;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace Alvilia.Aplikace
{
    public static class IntegrationHelper
    {
        /// <summary>
        /// Guards the pairing of SecretHelper's key with _loadedEncryptionKeyDatabaseName, so
        /// readers never see one changed without the other.
        /// </summary>
        private static readonly object EncryptionKeySync = new();
        private static string _loadedEncryptionKeyDatabaseName;

        public static async Task<string> StartOAuth(string serviceCode, string databaseName, Guid? connectionGuid, Action<string> showWebView)
        {
            using (DatovyProstor DP = new())
            {
                // If several enabled providers share the code, the first returned by the query
                // wins.
                var provider = DP.Query<IntegrationProvider>().FirstOrDefault(x => x.ServiceCode == serviceCode && x.IsEnabled);
                if (provider == null)
                    return $"Provider pro sluzbu '{serviceCode}' nenalezen";
                if (string.IsNullOrEmpty(provider.AuthorizationEndpoint))
                    return $"Provider '{provider.ProviderName}' nema nastaveny autorizacni endpoint";
                if (string.IsNullOrEmpty(provider.ClientId))
                    return $"Provider '{provider.ProviderName}' nema nastavene Client ID";

                // Format "N" yields 32 hex digits without hyphens. This value both ties the
                // callback to the pending record and is sent to the authorization server.
                var state = Guid.NewGuid().ToString("N");

                // RedirectUri may list several URIs separated by commas, and only the first is
                // used. For example, "a,b" gives "a"; a null RedirectUri gives an empty string.
                var redirectUri = provider.RedirectUri?.Split(",").FirstOrDefault() ?? "";

                var url = await OAuth.GetCodeRequest
                    (
                    provider.AuthorizationEndpoint, 
                    redirectUri, 
                    provider.ClientId, 
                    provider.Scopes, 
                    state, 
                    null
                    );

                // Pending request DB
                var pending = new OAuthPendingRequest(DP.Session)
                {
                    DatabaseName = databaseName,
                    State = state,
                    ProviderGuid = provider.Guid ?? Guid.Empty,
                    ConnectionGuid = connectionGuid,
                    CreateTime = DateTime.Now
                };
                // The pending record must be committed before the browser opens, so that the
                // callback can find it. A failed save is logged and rethrown rather than returned
                // as a message.
                pending.Save();
                if (!DP.Save())
                {
                    SupervisorCore.LogException(DP.Exception);
                    throw DP.Exception;
                }


                showWebView?.Invoke(url);

                // Polling reuses the same data space, which is disposed only after the wait ends.
                return await WaitForCallback(DP, state, provider.ProviderName);
            }
        }

        /// <summary>
        /// Spusti automaticky OAuth na Klient strane
        /// </summary>
        public static async Task<string> StartOauthOnClient(string databaseName, Action<string> showWebView)
        {
            // Najdi prvni aktivni provider
            
            
            using (DatovyProstor DP = new())
            {
                // Takes the first enabled provider, whatever its service code.
                var provider = DP.Query<IntegrationProvider>().FirstOrDefault(x => x.IsEnabled);
                if (provider == null)
                    return $"Neni nastaven zadny integracni provider";

                // A missing connection is allowed; StartOAuth then receives a null connection
                // Guid.
                var connection = DP.Query<IntegrationConnection>().FirstOrDefault(x => x.ServiceCode == provider.ServiceCode && x.IsEnabled);

                return await StartOAuth(provider.ServiceCode, databaseName, connection?.Guid, showWebView);
            }
        }

        /// <summary>
        /// Stahne encryption key ze serveru a nacte do SecretHelper.
        /// </summary>
        public static async Task<bool> EnsureEncryptionKey(string apiBaseUrl, string databaseName)
        {
            lock (EncryptionKeySync)
            {
                // Matching ignores case, so "Db1" and "DB1" count as the same database, and no
                // download happens.
                if (SecretHelper.IsInitialized &&
                    string.Equals(_loadedEncryptionKeyDatabaseName, databaseName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            try
            {
                // Any exception thrown here, such as a failed login, falls through to the catch
                // and becomes false.
                await EnsureApiTokenAsync(apiBaseUrl);

                using var http = new HttpClient();
                var url = $"{apiBaseUrl}/api/integrations/encryption-key?databaseName={databaseName}";
                if (!string.IsNullOrWhiteSpace(API.Token))
                    http.DefaultRequestHeaders.Authorization = new("Bearer", API.Token);
                var resp = await http.GetAsync(url);
                // An unsuccessful status returns false and leaves any previously loaded key in
                // place.
                if (!resp.IsSuccessStatusCode) return false;

                // The whole response body is used as the key, without parsing.
                var key = await resp.Content.ReadAsStringAsync();
                SecretHelper.SetKey(key);
                lock (EncryptionKeySync)
                {
                    _loadedEncryptionKeyDatabaseName = databaseName;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static async Task EnsureApiTokenAsync(string apiBaseUrl = null)
        {
            // An existing token is reused without checking whether it is still valid.
            if (!string.IsNullOrWhiteSpace(API.Token))
                return;

            // An explicit URL wins over API.APIUrl, then API.TorravioApiUrl; all null throws.
            var baseUrl = apiBaseUrl ?? API.APIUrl ?? API.TorravioApiUrl
                ?? throw new InvalidOperationException("API URL neni nakonfigurovano (API.APIUrl i API.TorravioApiUrl jsou null).");

            // Prihlaseni primo na API (/api/login).
            var loginBody = new Dictionary<string, string>
            {
                ["UserName"] = "api",
                ["Password"] = "<API_PASSWORD>"
            };

            using var http = new HttpClient();
            using var content = new StringContent(JsonSerializer.Serialize(loginBody), Encoding.UTF8, "application/json");
            // TrimEnd prevents a double slash: a base ending in "/" still yields a single "/"
            // before "api/login".
            using var response = await http.PostAsync(baseUrl.TrimEnd('/') + "/api/login", content).ConfigureAwait(false);

            var responseText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException($"Prihlaseni na API selhalo ({(int)response.StatusCode}): {responseText}");

            using var doc = JsonDocument.Parse(responseText);
            // The property name is matched case-insensitively at the top level only, so "JwtToken"
            // is also accepted.
            var jwt = NajdiVlastnost(doc.RootElement, "jwtToken");
            if (string.IsNullOrEmpty(jwt))
                throw new InvalidOperationException("Server nevratil JWT token.");

            API.Token = jwt;
        }

        /// <summary>
        /// Returns null when the element is not an object or the name is absent. GetString throws
        /// if the matched value is neither a string nor null.
        /// </summary>
        private static string NajdiVlastnost(JsonElement element, string nazev)
        {
            if (element.ValueKind != JsonValueKind.Object)
                return null;

            foreach (var prop in element.EnumerateObject())
            {
                if (string.Equals(prop.Name, nazev, StringComparison.OrdinalIgnoreCase))
                    return prop.Value.GetString();
            }

            return null;
        }

        /// <summary>
        /// After this call, the next EnsureEncryptionKey downloads the key again for any database.
        /// </summary>
        public static void ClearEncryptionKeyCache()
        {
            lock (EncryptionKeySync)
            {
                SecretHelper.ClearKey();
                _loadedEncryptionKeyDatabaseName = null;
            }
        }

        /// <summary>
        /// Waits one second before each of timeoutSeconds checks, so the default gives up after
        /// about 60 seconds. This method only reads the Processed flag; it never sets it.
        /// </summary>
        private static async Task<string> WaitForCallback(DatovyProstor dataSpace, string state, string providerName, int timeoutSeconds = 60)
        {
            for (int i = 0; i < timeoutSeconds; i++)
            {
                await Task.Delay(1000);
                var result = dataSpace.Query<OAuthPendingRequest>()
                    .FirstOrDefault(x => x.Processed && x.State == state);
                if (result != null)
                {
                    // A non-null ErrorMessage on the processed record is returned as the result in
                    // place of the success text.
                    if (result.ErrorMessage != null)
                        return result.ErrorMessage;
                    else
                        return $"Úspěšně přihlášeno k '{providerName}'";
                }
            }

            return $"Vypršel timeout. Zkuste se přihlásit znovu";
        }
    }


}
